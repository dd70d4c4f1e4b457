/*
 * Fills one row of a recycled infinite scroll list with up to five catch-up channels from
 * IPTVInfinityCatchupCat's TCatchupCat list. Row n shows entries 5n to 5n+4 and hides any slot at
 * or past the total that IPTVInfinityCatchupCat.Reload stored. Each shown slot gets the channel
 * name, upper-cased and passed through ArabicFixer, and an icon. The icon is read from a PNG
 * cached under Application.persistentDataPath, or else downloaded and then written to that cache.
 * A slot's button starts SetVid, which records the chosen channel on GameController, clears the
 * old date listing and asks the API handler for that channel's catch-up data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;
using OneP.InfinityScrollView;
using OneP.Samples;

public class IPTVCatchupCatItems : InfinityBaseItem
{
    /// <summary>
    /// Put in an avatar as soon as its icon load starts, and kept when a channel has no stream_icon
    /// or the download returns no text.
    /// </summary>
    public Sprite spriteDefault;
    public GameObject item1, item2, item3, item4, item5;
    public Text text1, text2, text3, text4, text5;
    public Image avatar1, avatar2, avatar3, avatar4, avatar5;
    /// <summary>
    /// Copy of IPTVInfinityCatchupCat.GetTotalItem taken on each Reload; every slot check compares
    /// its entry position against it.
    /// </summary>
    private int total;

    public override void Reload(InfinityScrollView _infinity, int _index)
    {
        base.Reload(_infinity, _index);
        // The row object is reused for other rows, so image coroutines left from its previous
        // contents are stopped here; otherwise a late download could replace the avatar of the
        // channel now shown in that slot.
        StopAllCoroutines();
        total = IPTVInfinityCatchupCat.Instance.GetTotalItem();
        // Slot k of row _index holds entry _index*5+k. For example, with 12 channels row 2 shows
        // 10 and 11 and hides the slots for 12, 13 and 14. The Count check hides every slot when
        // the list is empty.
        if (_index * 5 < total && IPTVInfinityCatchupCat.Instance.TCatchupCat.Count > 0)
        {
            text1.text = ArabicFixer.Fix(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5].name.ToUpper());
            if (!string.IsNullOrEmpty(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5].stream_icon))
            {
                StartCoroutine(GetSprite_MoviePoster(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5].stream_icon, avatar1));
            }
            else
            {
                avatar1.sprite = spriteDefault;
            }
            item1.SetActive(true);
        }
        else
        {
            item1.SetActive(false);
        }
        if (_index * 5 + 1 < total && IPTVInfinityCatchupCat.Instance.TCatchupCat.Count > 0)
        {
            text2.text = ArabicFixer.Fix(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5 + 1].name.ToUpper());
            if (!string.IsNullOrEmpty(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5 + 1].stream_icon))
            {
                StartCoroutine(GetSprite_MoviePoster(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5 + 1].stream_icon, avatar2));
            }
            else
            {
                avatar2.sprite = spriteDefault;
            }
            item2.SetActive(true);
        }
        else
        {
            item2.SetActive(false);
        }
        if (_index * 5 + 2 < total && IPTVInfinityCatchupCat.Instance.TCatchupCat.Count > 0)
        {
            text3.text = ArabicFixer.Fix(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5 + 2].name.ToUpper());
            if (!string.IsNullOrEmpty(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5 + 2].stream_icon))
            {
                StartCoroutine(GetSprite_MoviePoster(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5 + 2].stream_icon, avatar3));
            }
            else
            {
                avatar3.sprite = spriteDefault;
            }
            item3.SetActive(true);
        }
        else
        {
            item3.SetActive(false);
        }
        if (_index * 5 + 3 < total && IPTVInfinityCatchupCat.Instance.TCatchupCat.Count > 0)
        {
            text4.text = ArabicFixer.Fix(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5 + 3].name.ToUpper());
            if (!string.IsNullOrEmpty(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5 + 3].stream_icon))
            {
                StartCoroutine(GetSprite_MoviePoster(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5 + 3].stream_icon, avatar4));
            }
            else
            {
                avatar4.sprite = spriteDefault;
            }
            item4.SetActive(true);
        }
        else
        {
            item4.SetActive(false);
        }
        if (_index * 5 + 4 < total && IPTVInfinityCatchupCat.Instance.TCatchupCat.Count > 0)
        {
            text5.text = ArabicFixer.Fix(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5 + 4].name.ToUpper());
            if (!string.IsNullOrEmpty(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5 + 4].stream_icon))
            {
                StartCoroutine(GetSprite_MoviePoster(IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5 + 4].stream_icon, avatar5));
            }
            else
            {
                avatar5.sprite = spriteDefault;
            }
            item5.SetActive(true);
        }
        else
        {
            item5.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the default sprite first. If ResolvePath finds a cached file for url, it fills movieimg
    /// from disk; otherwise it uses a WWW download. The sprite pivot is the bottom-left corner
    /// (0,0).
    /// </summary>
    private IEnumerator GetSprite_MoviePoster(string url, Image movieimg)
    {
        movieimg.sprite = spriteDefault;
        if (!GetImagesFromResources(url))
        {
            WWW www = new WWW(url);
            yield return www;
            // Empty text is treated as a failed download, so the avatar keeps the default sprite
            // and nothing is cached.
            if (!string.IsNullOrEmpty(www.text))
            {
                movieimg.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0f, 0f));
                movieimg.gameObject.SetActive(true);

                // Writes the downloaded texture to the cache so a later load of this url reads it
                // from disk instead of the network.
                StartCoroutine(SaveImageInResources(www.texture, url));
                yield return new WaitForSeconds(0);
            }

            www.Dispose();
            www = null;
        }
        else
        {
            // Repeats ResolvePath's naming rule, so the file read here is the one
            // GetImagesFromResources found; the two must change together.
            string url2 = url;
            url2 = url2.Replace("/", "");
            url2 = url2.Replace(".", "");
            url2 = url2.Replace(":", "");
            url2 = url2 + ".png";
            var bytes = File.ReadAllBytes(Application.persistentDataPath + "/" + url2);
            // The 50x50 size is only a starting value: LoadImage resizes the texture to the size
            // of the stored PNG.
            Texture2D texture = new Texture2D(50, 50);
            texture.LoadImage(bytes);
            texture.Apply();
            movieimg.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0f, 0f));
            movieimg.gameObject.SetActive(true);
        }

    }
    /// <summary>
    /// Returns whether a cached PNG for this url already exists under persistentDataPath.
    /// </summary>
    private bool GetImagesFromResources(string fileName)
    {
        if (!File.Exists(ResolvePath(fileName)))
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    /// <summary>
    /// Encodes the texture as PNG and writes it only when no cache file exists yet, so a file saved
    /// by an earlier load is never overwritten.
    /// </summary>
    private IEnumerator SaveImageInResources(Texture2D tex, string fileName)
    {
        byte[] _bytes = tex.EncodeToPNG();
        if (!File.Exists(ResolvePath(fileName)))
        {
            FileStream _file = File.Open(ResolvePath(fileName), FileMode.OpenOrCreate);
            BinaryWriter _binary = new BinaryWriter(_file);
            _binary.Write(_bytes);
            _binary.Close();
            _file.Close();
            // And wait for the next frame.
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// Turns a url into a flat file name by deleting every '/', '.' and ':' and adding .png; for
    /// example, img/a.b:c becomes imgabc.png in persistentDataPath.
    /// </summary>
    private string ResolvePath(string fileName)
    {
        fileName = fileName.Replace("/", "");
        fileName = fileName.Replace(".", "");
        fileName = fileName.Replace(":", "");
        return Application.persistentDataPath + "/" + fileName + ".png";
    }



    /// <summary>
    /// The five click handlers are wired to the five slots and pass the slot position, 0 to 4, to
    /// SetVid.
    /// </summary>
    public void OnPlayButtonClick1()
    {
        StartCoroutine(SetVid(0));

    }
    public void OnPlayButtonClick2()
    {
        StartCoroutine(SetVid(1));
    }
    public void OnPlayButtonClick3()
    {
        StartCoroutine(SetVid(2));

    }
    public void OnPlayButtonClick4()
    {
        StartCoroutine(SetVid(3));

    }
    public void OnPlayButtonClick5()
    {
        StartCoroutine(SetVid(4));

    }
    /// <summary>
    /// Resumes on a later frame, reads entry Index*5+itemNo, makes it the current channel and opens
    /// the catch-up panel for it.
    /// </summary>
    IEnumerator SetVid(int itemNo)
    {
        yield return new WaitForSeconds(0);
        GameController.Instance.ScreenHandlerInstance.blnFirstCatLoad = true;
        AvailableChannel channel = IPTVInfinityCatchupCat.Instance.TCatchupCat[Index * 5 + itemNo];
        GameController.Instance.currentAvailableChannel = channel;
        // Destroy takes effect only at the end of the frame, so childCount and GetChild(i) stay
        // stable while this loop removes every old date entry.
        for (int i = 0; i < GameController.Instance.ScreenHandlerInstance.CatchupDateListing_Parent.childCount; i++)
        {
            Destroy(GameController.Instance.ScreenHandlerInstance.CatchupDateListing_Parent.GetChild(i).gameObject);
        }
        GameController.Instance.ScreenHandlerInstance.CatchupChannelListPanel.SetActive(true);
        // The heading wraps the fixed prefix in a rich text size tag and puts the Arabic-fixed
        // channel name after it.
        GameController.Instance.UIControllerInstance.CatchupChannelHeading.text = ("<size=50>CATCH UP | </size> " + ArabicFixer.Fix(channel.name));
        // The panel and heading are already set when the channel's stream_id and fixed name are
        // handed to the API handler.
        GameController.Instance.APIhandlerInstance.InstallCatchup(channel.stream_id, ArabicFixer.Fix(channel.name));
    }
}
