/*
 * Builds, without Unity's editor, the scene the scripts expect: a GameController with its screen,
 * UI, API and player parts, and four list views. Three of the views hold three row objects each,
 * with every object field filled. Load then puts the data file's login and lists into those parts,
 * so Build must run first. Build sets the static Application.persistentDataPath, and the new
 * controller becomes GameController.Instance, so the latest Build is what all scripts see.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using OneP.InfinityScrollView;
using UMP;
using UnityEngine;
using UnityEngine.UI;

// Unity's part of the player, and no more: the scene with GameController and its parts, the four
// list views with their row items, and what the app's other screens hand over to them.
public class Scene
{
    public GameController Game;
    public IPTVInfinityCatchupCat CatchupCat;
    public IPTVInfinityCatchup Catchup;
    public IPTVInfinityEpisode Episodes;
    public IPTVInfinityLive Live;

    public static Scene Build(string persistentDataPath)
    {
        Directory.CreateDirectory(persistentDataPath);
        Application.persistentDataPath = persistentDataPath;
        Scene scene = new Scene();
        scene.Game = new GameObject().AddComponent<GameController>();
        scene.Game.ScreenHandlerInstance = Fill(new GameObject().AddComponent<ScreenHandler>());
        scene.Game.UIControllerInstance = Fill(new GameObject().AddComponent<UIController>());
        scene.Game.APIhandlerInstance = new GameObject().AddComponent<APIhandler>();
        scene.Game.umpPlayerObj_Live = new GameObject();
        // The player object and both panels start hidden, so playing or choosing a channel can be
        // seen switching them on.
        scene.Game.umpPlayerObj_Live.SetActive(false);
        scene.Game.UMP_Live = scene.Game.umpPlayerObj_Live.AddComponent<UniversalMediaPlayer>();
        scene.Game.ScreenHandlerInstance.CatchupChannelListPanel.SetActive(false);
        scene.Game.UIControllerInstance.FullScreenPlayerPanel.SetActive(false);
        scene.CatchupCat = new GameObject().AddComponent<IPTVInfinityCatchupCat>();
        scene.CatchupCat.verticleScroll = ScrollView(3, typeof(IPTVCatchupCatItems));
        scene.Catchup = new GameObject().AddComponent<IPTVInfinityCatchup>();
        scene.Catchup.verticleScroll = ScrollView(3, typeof(IPTVCatchupItems));
        scene.Episodes = new GameObject().AddComponent<IPTVInfinityEpisode>();
        scene.Episodes.verticleScroll = ScrollView(3, typeof(IPTVEpisodeItems));
        scene.Live = new GameObject().AddComponent<IPTVInfinityLive>();
        // The live view gets no row objects; with rows at 0 the row type is never used.
        scene.Live.verticleScroll = ScrollView(0, null);
        return scene;
    }

    // What the login, catch-up, series and live screens hand over, and the PlayerSteamFormat setting.
    public void Load(string json)
    {
        JObject data = JObject.Parse(json);
        // Each of these keys must be present, since a missing one throws. A missing
        // PlayerSteamFormat becomes an empty string instead.
        Game.CurrentUserData = data["login"].ToObject<UserData>();
        Game.currentAvailableChannel_Stream = data["series"].ToObject<AvailableChannel>();
        CatchupCat.TCatchupCat = data["catchup"].ToObject<List<AvailableChannel>>();
        Episodes.Episode = data["episodes"].ToObject<List<Episode>>();
        Live.TLive = data["live"].ToObject<List<AvailableChannel>>();
        PlayerPrefs.SetString("PlayerSteamFormat", (string)data["PlayerSteamFormat"] ?? "");
    }

    public static T Row<T>(InfinityScrollView view, int row)
    {
        // Rows are the view's children in the order they were added. GetComponent gives null when
        // the row has no T.
        return view.transform.GetChild(row).gameObject.GetComponent<T>();
    }

    private static InfinityScrollView ScrollView(int rows, Type rowType)
    {
        GameObject view = new GameObject();
        ScrollRect scrollRect = view.AddComponent<ScrollRect>();
        // The scrollbars exist so that code setting their value finds them; the live test sets and
        // reads the vertical one.
        scrollRect.horizontalScrollbar = new GameObject().AddComponent<Scrollbar>();
        scrollRect.verticalScrollbar = new GameObject().AddComponent<Scrollbar>();
        for (int i = 0; i < rows; i++)
        {
            Fill(new GameObject().AddComponent(rowType)).transform.SetParent(view.transform);
        }
        return view.AddComponent<InfinityScrollView>();
    }

    // Gives each object field of a component what the scene's editor would have dragged into it.
    private static T Fill<T>(T component)
    {
        foreach (FieldInfo field in component.GetType().GetFields())
        {
            // Transform is tested before the general Component case. A Transform field gets the
            // new object's own transform, whereas AddComponent would add a second Transform beside
            // it.
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(component, new GameObject());
            }
            else if (field.FieldType == typeof(Transform))
            {
                field.SetValue(component, new GameObject().transform);
            }
            else if (field.FieldType == typeof(Sprite))
            {
                field.SetValue(component, Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0f, 0f)));
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType))
            {
                // Any other component field, such as Text or Image, gets a fresh object holding
                // that component. Fields of other types keep their values.
                field.SetValue(component, new GameObject().AddComponent(field.FieldType));
            }
        }
        return component;
    }
}
