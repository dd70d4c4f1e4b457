/*
 * Checks the player's lists, picture cache, programme fetch and player URLs against the stub
 * Xtream server. The constructor starts the server on a free port and builds a scene in a new temp
 * folder. It then loads scene.json with the server's port rewritten. Dispose closes the server and
 * deletes the folder. Each test therefore starts with an empty picture cache and its own
 * GameController.Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scene and the singletons are shared state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives the scene that the example builds, on example/scene.json, against the stub server.
public class PlayerTests : IDisposable
{
    private readonly HttpListener server;
    private readonly int port;
    private readonly string url;
    private readonly Scene scene;
    private readonly GameController game;

    public PlayerTests()
    {
        // Binding port 0 lets the system pick a free port, which is released again for the stub
        // server to take.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        server = XtreamServer.Start(port);
        url = "http://127.0.0.1:" + port;
        scene = Scene.Build(Directory.CreateTempSubdirectory().FullName);
        // scene.json's URLs use the fixed port 8080; rewriting them sends every icon and API
        // request to this test's server.
        scene.Load(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "scene.json")).Replace("http://127.0.0.1:8080", url));
        game = scene.Game;
    }

    public void Dispose()
    {
        server.Close();
        // This is the folder this test's Build set, because tests never run in parallel.
        Directory.Delete(Application.persistentDataPath, true);
    }

    private static byte[] Placeholder(string name)
    {
        return File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "images", name));
    }

    [Fact]
    public void CatchupChannelGridShowsFiveARowAndCachesIcons()
    {
        scene.CatchupCat.Reload();

        IPTVCatchupCatItems first = Scene.Row<IPTVCatchupCatItems>(scene.CatchupCat.verticleScroll, 0);
        IPTVCatchupCatItems second = Scene.Row<IPTVCatchupCatItems>(scene.CatchupCat.verticleScroll, 1);
        Assert.Equal("\uFEAD\uFE8E\uFE92\uFEA7\uFEF7\uFE8D \uFE93\uFE8E\uFEE8\uFED7", first.text1.text);
        Assert.Equal("BBC ONE", first.text2.text);
        Assert.Same(first.spriteDefault, first.avatar3.sprite);
        Assert.Same(first.spriteDefault, first.avatar5.sprite);
        Assert.Equal("NAT GEO WILD", second.text2.text);
        // The list fills one full row and two slots of the next, so slot 3 of row 2 and the whole
        // third row stay hidden.
        Assert.False(second.item3.activeSelf);
        Assert.False(Scene.Row<IPTVCatchupCatItems>(scene.CatchupCat.verticleScroll, 2).gameObject.activeSelf);

        // The first reload downloaded channel 2's icon and cached it under the URL with '/', '.'
        // and ':' removed. Writing other bytes there and reloading shows the icon is now read from
        // that file, not downloaded again.
        string cached = Path.Combine(Application.persistentDataPath, "http127001" + port + "channel2png.png");
        Assert.Equal(Placeholder("channel2.png"), File.ReadAllBytes(cached));
        File.WriteAllBytes(cached, Placeholder("cover.png"));
        scene.CatchupCat.Reload();
        Assert.Equal(Placeholder("cover.png"), first.avatar2.sprite.texture.EncodeToPNG());
    }

    [Fact]
    public void ChoosingACatchupChannelLoadsItsEndedProgrammes()
    {
        GameObject oldDate = new GameObject();
        oldDate.transform.SetParent(game.ScreenHandlerInstance.CatchupDateListing_Parent);
        scene.CatchupCat.Reload();

        // At five a row, row 1 slot 2 is channel 1*5+2-1 = 6 in the list.
        Scene.Row<IPTVCatchupCatItems>(scene.CatchupCat.verticleScroll, 1).OnPlayButtonClick2();

        Assert.Same(scene.CatchupCat.TCatchupCat[6], game.currentAvailableChannel);
        // A date entry already under the listing parent is expected to be cleared, seen here as
        // deactivated.
        Assert.False(oldDate.activeSelf);
        Assert.True(game.ScreenHandlerInstance.CatchupChannelListPanel.activeSelf);
        Assert.Equal("<size=50>CATCH UP | </size> nat geo wild", game.UIControllerInstance.CatchupChannelHeading.text);
        Assert.Equal(1007, scene.Catchup.streamid);
        // Only ended programmes arrive, because the stub server marks a programme archived once
        // its end has passed.
        Assert.Equal(2, scene.Catchup.TCatchupCat.Count);
        IPTVCatchupItems programmes = Scene.Row<IPTVCatchupItems>(scene.Catchup.verticleScroll, 0);
        Assert.Equal("WILDLIFE HOUR", programmes.title1.text);
        Assert.Equal("OCEAN GIANTS", programmes.title2.text);
    }

    [Fact]
    public void ARefusedLoginLeavesTheProgrammeListEmpty()
    {
        game.CurrentUserData.user_info.password = "wrong";
        scene.CatchupCat.Reload();

        Scene.Row<IPTVCatchupCatItems>(scene.CatchupCat.verticleScroll, 0).OnPlayButtonClick1();

        // A wrong password gets an answer without epg_listings, so the list is empty and its first
        // slot hidden.
        Assert.Empty(scene.Catchup.TCatchupCat);
        Assert.False(Scene.Row<IPTVCatchupItems>(scene.Catchup.verticleScroll, 0).item1.activeSelf);
    }

    [Fact]
    public void ProgrammeListShowsTwoARowWithDecodedTitlesAndTimes()
    {
        scene.Catchup.TCatchupCat = new List<Catchup>
        {
            new Catchup { title = Convert.ToBase64String(Encoding.UTF8.GetBytes("Café talk")), start = "2026-12-10 08:30:00", end = "2026-12-10 09:15:00" },
            new Catchup { title = Convert.ToBase64String(Encoding.UTF8.GetBytes("News")), start = "2026-12-10 09:15:00", end = "2026-12-10 10:00:00" },
            new Catchup { title = Convert.ToBase64String(Encoding.UTF8.GetBytes("Late show")), start = "2026-12-10 23:30:00", end = "2026-12-11 00:30:00" }
        };

        scene.Catchup.Reload();

        IPTVCatchupItems first = Scene.Row<IPTVCatchupItems>(scene.Catchup.verticleScroll, 0);
        IPTVCatchupItems second = Scene.Row<IPTVCatchupItems>(scene.Catchup.verticleScroll, 1);
        // Titles arrive base64-encoded and are shown decoded in capitals, accented letters
        // included.
        Assert.Equal("CAFÉ TALK", first.title1.text);
        Assert.Equal("08:30 - 09:15", first.time1.text);
        Assert.Equal("NEWS", first.title2.text);
        // Three programmes at two a row put the third in row 2 slot 1, so row 2's second slot is
        // hidden.
        Assert.Equal("23:30 - 00:30", second.time1.text);
        Assert.False(second.item2.activeSelf);
    }

    [Fact]
    public void PlayingAProgrammePlaysItsTimeshiftUrl()
    {
        scene.CatchupCat.Reload();
        Scene.Row<IPTVCatchupCatItems>(scene.CatchupCat.verticleScroll, 1).OnPlayButtonClick2();
        IPTVCatchupItems programmes = Scene.Row<IPTVCatchupItems>(scene.Catchup.verticleScroll, 0);

        programmes.OnPlayButtonClick2();

        // The timeshift path is server, timeshift, user, password, length in minutes, start as
        // date:hour-minute, then stream id and extension. 125 minutes is the 02:05:00 total time.
        Assert.Equal(url + "/timeshift/demo/demo123/125/2026-12-10:21-00/1007.ts", game.UMP_Live.Path);
        Assert.True(game.UMP_Live.IsPlaying);
        Assert.Equal("02:05:00", game.UIControllerInstance.MediaTotalTimeCat.text);
        Assert.True(game.UIControllerInstance.FullScreenPlayerPanel.activeSelf);
        Assert.True(game.umpPlayerObj_Live.activeSelf);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

        // The extension follows the PlayerSteamFormat setting: as loaded it gives .ts, and .m3u8
        // gives .m3u8.
        PlayerPrefs.SetString("PlayerSteamFormat", ".m3u8");
        programmes.OnPlayButtonClick2();
        Assert.Equal(url + "/timeshift/demo/demo123/125/2026-12-10:21-00/1007.m3u8", game.UMP_Live.Path);
    }

    [Fact]
    public void EpisodeGridShowsFourARowWithPosterOrSeriesCover()
    {
        scene.Episodes.Reload();

        IPTVEpisodeItems first = Scene.Row<IPTVEpisodeItems>(scene.Episodes.verticleScroll, 0);
        Assert.Equal("EPISODE 1 - THE START", first.text1.text);
        Assert.Equal(Placeholder("episode1.png"), first.avatar1.sprite.texture.EncodeToPNG());
        // The fourth episode is expected to show the series cover's picture instead of its own
        // poster.
        Assert.Equal(Placeholder("cover.png"), first.avatar4.sprite.texture.EncodeToPNG());
        Assert.False(Scene.Row<IPTVEpisodeItems>(scene.Episodes.verticleScroll, 1).item4.activeSelf);
    }

    [Fact]
    public void ChoosingAnEpisodePlaysItsSeriesUrl()
    {
        scene.Episodes.Reload();

        // At four a row, row 1 slot 3 is episode 1*4+3-1 = 6.
        Scene.Row<IPTVEpisodeItems>(scene.Episodes.verticleScroll, 1).OnPlayButtonClick3();

        Assert.Same(scene.Episodes.Episode[6], game.currentEpisodes);
        Assert.Equal(url + "/series/demo/demo123/5007.mp4", game.UMP_Live.Path);
        Assert.True(game.UMP_Live.IsPlaying);
        Assert.True(game.UIControllerInstance.FullScreenPlayerPanel.activeSelf);
    }

    [Fact]
    public void LiveGridSetsUpCountOverFivePlusOneRows()
    {
        scene.Live.verticleScroll.gameObject.GetComponent<ScrollRect>().verticalScrollbar.value = 0;

        scene.Live.Reload();

        // With no row objects in the live view, only the row count and the scrollbar, reset from 0
        // to 1, show the reload's effect.
        Assert.Equal(2, scene.Live.verticleScroll.RowCount);
        Assert.Equal(1, scene.Live.verticleScroll.gameObject.GetComponent<ScrollRect>().verticalScrollbar.value);
    }
}
