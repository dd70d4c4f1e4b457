/*
 * Player screen parts; PlayToFullScreenToggle only shows or hides the full-screen panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public Text CatchupChannelHeading, MediaTotalTimeCat;
    public GameObject PlayerProgressBar, PlayerErrorText;
    public GameObject FullScreenPlayerPanel;

    public void PlayToFullScreenToggle(bool fullScreen)
    {
        FullScreenPlayerPanel.SetActive(fullScreen);
    }
}
