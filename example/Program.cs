/*
 * Runs the player's scripts outside Unity on the scene that Scene builds. It prints what the
 * catch-up channel, episode and live lists show, then what the player holds after a programme and
 * an episode are played. PrintGrid reloads a list first and then reads each row object's slots by
 * reflection. The cache folder under the temp path outlives the run, so a later run can report
 * pictures as cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OneP.InfinityScrollView;
using UnityEngine;
using UnityEngine.UI;

// The start: builds the scene, hands it the data file's lists and prints what each list shows, then
// chooses the first catch-up channel, plays its first programme and plays the first episode.
string dataFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "scene.json");
Scene scene = Scene.Build(Path.Combine(Path.GetTempPath(), "IPTVPlayer"));
scene.Load(File.ReadAllText(dataFile));
GameController game = scene.Game;

PrintGrid("Catch-up channels, 5 a row:", scene.CatchupCat.verticleScroll, 5, scene.CatchupCat.Reload, i => scene.CatchupCat.TCatchupCat[i].stream_icon);
PrintGrid("Episodes, 4 a row:", scene.Episodes.verticleScroll, 4, scene.Episodes.Reload,
    i => string.IsNullOrEmpty(scene.Episodes.Episode[i].info?.movie_image) ? game.currentAvailableChannel_Stream.cover : scene.Episodes.Episode[i].info.movie_image);
scene.Live.Reload();
// The live view has no row objects, so only its row count is printed.
Console.WriteLine("Live channels: " + scene.Live.TLive.Count + ", " + scene.Live.verticleScroll.RowCount + " rows set up");

// Here the reload step is choosing the first catch-up channel, which fetches its programmes. No
// picture function is given, so PrintGrid must not meet an Image in a programme slot.
PrintGrid("Choose catch-up channel 1, its programmes, 2 a row:", scene.Catchup.verticleScroll, 2, Scene.Row<IPTVCatchupCatItems>(scene.CatchupCat.verticleScroll, 0).OnPlayButtonClick1, null);
Console.WriteLine("  heading: " + game.UIControllerInstance.CatchupChannelHeading.text + " | channel list panel open: " + game.ScreenHandlerInstance.CatchupChannelListPanel.activeSelf);

Console.WriteLine("Play programme 1:");
Scene.Row<IPTVCatchupItems>(scene.Catchup.verticleScroll, 0).OnPlayButtonClick1();
PrintPlayer();
Console.WriteLine("  total time: " + game.UIControllerInstance.MediaTotalTimeCat.text + " | sleepTimeout: " + Screen.sleepTimeout);

Console.WriteLine("Play episode 1:");
Scene.Row<IPTVEpisodeItems>(scene.Episodes.verticleScroll, 0).OnPlayButtonClick1();
PrintPlayer();

void PrintPlayer()
{
    Console.WriteLine("  path: " + game.UMP_Live.Path + " | playing: " + game.UMP_Live.IsPlaying + " | full screen: " + game.UIControllerInstance.FullScreenPlayerPanel.activeSelf);
}

// Prints each shown slot's texts and whether its picture is the default one, downloaded, or read
// from the file that an earlier run cached under Application.persistentDataPath.
void PrintGrid(string heading, InfinityScrollView view, int perRow, Action reload, Func<int, string> pictureUrl)
{
    // The folder is listed before the reload. Pictures that this reload saves therefore count as
    // downloaded, and only files from earlier runs count as cached.
    HashSet<string> cached = new HashSet<string>(Directory.GetFiles(Application.persistentDataPath));
    reload();
    Console.WriteLine(heading);
    for (int r = 0; r < view.transform.childCount; r++)
    {
        InfinityBaseItem row = Scene.Row<InfinityBaseItem>(view, r);
        for (int k = 1; k <= perRow && row.gameObject.activeSelf; k++)
        {
            // A slot's parts are the row's public fields whose names end in k, such as text1 and
            // item1 for slot 1. The first GameObject among them decides whether the slot is shown.
            object[] slot = row.GetType().GetFields().Where(f => f.Name.EndsWith(k.ToString())).Select(f => f.GetValue(row)).ToArray();
            if (!slot.OfType<GameObject>().First().activeSelf)
            {
                continue;
            }
            string line = string.Join(" | ", slot.OfType<Text>().Select(t => t.text));
            Image image = slot.OfType<Image>().FirstOrDefault();
            if (image != null)
            {
                // With 5 a row, row Index 1 slot 2 gives list item 1*5+2-1 = 6.
                string url = pictureUrl(row.Index * perRow + k - 1);
                // The cache name is the URL with every '/', '.' and ':' removed, plus '.png'. A
                // URL ending in channel2.png gives a name ending in channel2png.png.
                bool fromCache = cached.Contains(Application.persistentDataPath + "/" + url.Replace("/", "").Replace(".", "").Replace(":", "") + ".png");
                line += " | picture " + (image.sprite == row.GetType().GetField("spriteDefault").GetValue(row) ? "default" : fromCache ? "from the cache" : "downloaded");
            }
            Console.WriteLine("  row " + (row.Index + 1) + " slot " + k + ": " + line);
        }
    }
}
