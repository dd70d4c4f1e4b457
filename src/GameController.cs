/*
 * Shared holder that scripts reach through GameController.Instance. It keeps the scene's parts,
 * the logged-in user and the current channel, series and episode.
 */
using UnityEngine;
using UMP;
using OneP.Samples;

public class GameController : SingletonMono<GameController>
{
    public ScreenHandler ScreenHandlerInstance;
    public UIController UIControllerInstance;
    public APIhandler APIhandlerInstance;
    public GameObject umpPlayerObj_Live;
    public UniversalMediaPlayer UMP_Live;
    public UserData CurrentUserData;
    public AvailableChannel currentAvailableChannel, currentAvailableChannel_Stream;
    public Episode currentEpisodes;

    public void CheckRecentWatch(string type)
    {
        if (type == "EPISODE")
        {
            UIControllerInstance.PlayToFullScreenToggle(true);
            umpPlayerObj_Live.SetActive(true);
            // Only the EPISODE type does anything, and currentEpisodes must be set first. The path
            // is server/series/user/password/id.extension, so episode 5007 as mp4 ends in
            // 5007.mp4.
            UMP_Live.Path = CurrentUserData.server_info.serverurl + "/series/" + CurrentUserData.user_info.username + "/" + CurrentUserData.user_info.password + "/" + currentEpisodes.id + "." + currentEpisodes.container_extension;
            UMP_Live.Play();
        }
    }
}
