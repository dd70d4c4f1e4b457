/*
 * Fetches a channel's EPG listings from the server's player_api.php. It hands the listings with an
 * archive to the catch-up list and reloads that list.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class APIhandler : MonoBehaviour
{
    public void InstallCatchup(int streamId, string name)
    {
        StartCoroutine(GetCatchup(streamId));
    }

    IEnumerator GetCatchup(int streamId)
    {
        UserData user = GameController.Instance.CurrentUserData;
        WWW www = new WWW(user.server_info.serverurl + "/player_api.php?username=" + user.user_info.username + "&password=" + user.user_info.password + "&action=get_simple_data_table&stream_id=" + streamId);
        yield return www;
        List<Catchup> catchups = new List<Catchup>();
        // An empty body, or an answer without epg_listings as for a refused login, leaves the list
        // empty, and the list is still reloaded.
        JToken listings = string.IsNullOrEmpty(www.text) ? null : JObject.Parse(www.text)["epg_listings"];
        if (listings != null)
        {
            foreach (Catchup catchup in listings.ToObject<List<Catchup>>())
            {
                if (catchup.has_archive == 1)
                {
                    catchups.Add(catchup);
                }
            }
        }
        www.Dispose();
        IPTVInfinityCatchup.Instance.streamid = streamId;
        IPTVInfinityCatchup.Instance.TCatchupCat = catchups;
        IPTVInfinityCatchup.Instance.Reload();
    }
}
