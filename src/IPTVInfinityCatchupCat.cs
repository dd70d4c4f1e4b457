/*
 * Holds the channels offered for catch-up and the scroll view that lists them five per row;
 * IPTVCatchupCatItems reads both through the singleton Instance. Reload copies the list size into
 * the total that rows check against, sets both scrollbars to value 1 and resizes the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OneP.InfinityScrollView;
using OneP.Samples;

public class IPTVInfinityCatchupCat : SingletonMono<IPTVInfinityCatchupCat>
{
    /// <summary>
    /// Default total used until Reload replaces it with the channel count.
    /// </summary>
    private int totalItem = 100;
    public List<AvailableChannel> TCatchupCat = new List<AvailableChannel>();
    public InfinityScrollView verticleScroll;
    public int GetTotalItem()
    {
        return totalItem;
    }
    void Start()
    {
    }

    public void Reload()
    {
        string strCatchInt = TCatchupCat.Count.ToString();
        int intList = 0;
        if (!int.TryParse(strCatchInt, out intList))
        {
            intList = 100;
        }
        if (intList < 0)
        {
            intList = 100;
        }
        totalItem = intList;
        Scrollbar hori = verticleScroll.gameObject.GetComponent<ScrollRect>().horizontalScrollbar;
        if (hori != null)
        {
            hori.value = 1;
        }
        Scrollbar verti = verticleScroll.gameObject.GetComponent<ScrollRect>().verticalScrollbar;
        if (verti != null)
        {
            verti.value = 1;
        }
        // 12 channels give 12/5+1 = 3 rows, the last showing only entries 10 and 11.
        // InternalReload is skipped when there are fewer than five channels.
        int setup = intList / 5;
        setup++;
        verticleScroll.Setup(setup);
        if (intList / 5 > 0)
        {
            verticleScroll.InternalReload();
        }
    }

    void Update()
    {
    }
}
