/*
 * Fills one row of the catch-up programme list with two entries from IPTVInfinityCatchup's
 * TCatchupCat list. Each entry shows its Base64 title, decoded as UTF-8 and upper-cased, and its
 * start and end times as HH:mm. Tapping an entry starts SetVid, which works out the programme
 * length from those same times. SetVid then builds a timeshift URL from the length, the start time
 * and the stored streamid, and plays it in the live player.
 */
using OneP.InfinityScrollView;
using OneP.Samples;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Text;

public class IPTVCatchupItems : InfinityBaseItem
{
    public GameObject item1, item2;
    public Text title1, title2, time1, time2;
    private int total;

    public override void Reload(InfinityScrollView _infinity, int _index)
    {
        base.Reload(_infinity, _index);
        StopAllCoroutines();
        total = IPTVInfinityCatchup.Instance.GetTotalItem();
        // Row _index holds entries _index*2 and _index*2+1; with 5 programmes, row 2 shows entry 4
        // and hides the second slot.
        if (_index * 2 < total && IPTVInfinityCatchup.Instance.TCatchupCat.Count > 0)
        {
            // Titles arrive Base64-encoded; Convert.FromBase64String throws on text that isn't
            // valid Base64, which stops the rest of this row from being filled.
            byte[] encode1 = Convert.FromBase64String(IPTVInfinityCatchup.Instance.TCatchupCat[Index * 2].title);
            string title1Data = Encoding.UTF8.GetString(encode1);
            title1.text = title1Data.ToUpper();
            // start and end are parsed with Convert.ToDateTime, so their text must be in a format
            // the current culture accepts.
            time1.text = Convert.ToDateTime(IPTVInfinityCatchup.Instance.TCatchupCat[Index * 2].start).ToString("HH:mm") + " - " + Convert.ToDateTime(IPTVInfinityCatchup.Instance.TCatchupCat[Index * 2].end).ToString("HH:mm");


            item1.SetActive(true);
        }
        else
        {
            item1.SetActive(false);
        }
        if (_index * 2 + 1 < total && IPTVInfinityCatchup.Instance.TCatchupCat.Count > 0)
        {
            byte[] encode2 = Convert.FromBase64String(IPTVInfinityCatchup.Instance.TCatchupCat[Index * 2 + 1].title);
            string title2Data = Encoding.UTF8.GetString(encode2);
            title2.text = title2Data.ToUpper();
            time2.text = Convert.ToDateTime(IPTVInfinityCatchup.Instance.TCatchupCat[Index * 2 + 1].start).ToString("HH:mm") + " - " + Convert.ToDateTime(IPTVInfinityCatchup.Instance.TCatchupCat[Index * 2 + 1].end).ToString("HH:mm");
            item2.SetActive(true);
        }
        else
        {
            item2.SetActive(false);
        }
    }
    public void OnPlayButtonClick1()
    {
        StartCoroutine(SetVid(0));

    }
    public void OnPlayButtonClick2()
    {
        StartCoroutine(SetVid(1));
    }
    /// <summary>
    /// Shows the player and its progress bar, hides the error text, then points UMP_Live at the
    /// timeshift URL for entry Index*2+itemNo and plays it.
    /// </summary>
    IEnumerator SetVid(int itemNo)
    {

        GameController.Instance.UIControllerInstance.PlayToFullScreenToggle(true);

        GameController.Instance.umpPlayerObj_Live.SetActive(true);
        GameController.Instance.UIControllerInstance.PlayerProgressBar.SetActive(true);
        GameController.Instance.UIControllerInstance.PlayerErrorText.SetActive(false);
        // For a programme from 20:00 to 21:30 this gives 90 minutes, and the total-time text set
        // below becomes 01:30:00.
        double minutes = (Convert.ToDateTime(IPTVInfinityCatchup.Instance.TCatchupCat[Index * 2 + itemNo].end) - Convert.ToDateTime(IPTVInfinityCatchup.Instance.TCatchupCat[Index * 2 + itemNo].start)).TotalMinutes;
        TimeSpan time = Convert.ToDateTime(IPTVInfinityCatchup.Instance.TCatchupCat[Index * 2 + itemNo].end) - Convert.ToDateTime(IPTVInfinityCatchup.Instance.TCatchupCat[Index * 2 + itemNo].start);
        GameController.Instance.UIControllerInstance.MediaTotalTimeCat.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
        // The start time goes into the URL path in yyyy-MM-dd:HH-mm form.
        string dateValue = Convert.ToDateTime(IPTVInfinityCatchup.Instance.TCatchupCat[Index * 2 + itemNo].start).ToString("yyyy-MM-dd:HH-mm");
        // The stream part is minutes/start/streamid. With no saved format preference, the example
        // above gives serverurl/timeshift/username/password/90/<start>/<streamid>.ts.
        GameController.Instance.UMP_Live.Path = CreateLiveVideoURL(minutes.ToString() + "/" + dateValue + "/" + IPTVInfinityCatchup.Instance.streamid.ToString(), "timeshift");
        GameController.Instance.UMP_Live.Play();
        // Keeps the device screen from sleeping during playback.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        yield return new WaitForSeconds(0);
    }

    /// <summary>
    /// Builds a stream URL from the logged-in user's server URL, username and password. With no
    /// PlayerSteamFormat preference, api live gives serverurl/username/password/streamID with no
    /// suffix, and any other api inserts api after the server and ends in .ts. A saved preference
    /// always inserts api and appends the saved text instead.
    /// </summary>
    private string CreateLiveVideoURL(string streamID, string api)
    {
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("PlayerSteamFormat")))
        {
            if (api == "live")
            {
                // The logged line masks the password with asterisks; the returned URL carries the
                // real one.
                Debug.Log(GameController.Instance.CurrentUserData.server_info.serverurl + "/" + GameController.Instance.CurrentUserData.user_info.username + "/" + "****" + "/" + streamID);
                return GameController.Instance.CurrentUserData.server_info.serverurl + "/" + GameController.Instance.CurrentUserData.user_info.username + "/" + GameController.Instance.CurrentUserData.user_info.password + "/" + streamID;
            }
            else
            {

                Debug.Log(GameController.Instance.CurrentUserData.server_info.serverurl + "/" + api + "/" + GameController.Instance.CurrentUserData.user_info.username + "/" + "****" + "/" + streamID + ".ts");
                return GameController.Instance.CurrentUserData.server_info.serverurl + "/" + api + "/" + GameController.Instance.CurrentUserData.user_info.username + "/" + GameController.Instance.CurrentUserData.user_info.password + "/" + streamID + ".ts";
            }
        }
        else
        {

            Debug.Log(GameController.Instance.CurrentUserData.server_info.serverurl + "/" + api + "/" + GameController.Instance.CurrentUserData.user_info.username + "/" + "****" + "/" + streamID + PlayerPrefs.GetString("PlayerSteamFormat"));
            return GameController.Instance.CurrentUserData.server_info.serverurl + "/" + api + "/" + GameController.Instance.CurrentUserData.user_info.username + "/" + GameController.Instance.CurrentUserData.user_info.password + "/" + streamID + PlayerPrefs.GetString("PlayerSteamFormat");
        }
    }
}
