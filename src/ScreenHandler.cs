/*
 * Screen objects: the catch-up date list's parent and the channel-list panel.
 */
using UnityEngine;

public class ScreenHandler : MonoBehaviour
{
    public bool blnFirstCatLoad;
    public Transform CatchupDateListing_Parent;
    public GameObject CatchupChannelListPanel;
}
