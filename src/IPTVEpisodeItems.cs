/*
 * Fills one row of the series episode list with up to four episodes from IPTVInfinityEpisode's
 * Episode list. Each slot shows the episode title, upper-cased and Arabic-fixed, and a poster
 * image. The poster comes from the episode's info.movie_image, or from the series cover stored on
 * GameController when that is missing. It is read from a PNG cache under persistentDataPath, or
 * downloaded and then cached. Tapping a slot stores that episode on GameController and runs
 * CheckRecentWatch with EPISODE.
 */
using ArabicSupport;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

using OneP.InfinityScrollView;
using OneP.Samples;

public class IPTVEpisodeItems : InfinityBaseItem
{
    /// <summary>
    /// Placed in each avatar while its image loads, and kept if the download returns no text.
    /// </summary>
    public Sprite spriteDefault;
    public GameObject item1, item2, item3, item4;

	public Text text1, text2, text3, text4;
	public Image avatar1, avatar2, avatar3, avatar4;

    private int total;

	public override void Reload(InfinityScrollView _infinity, int _index)
    {
        base.Reload(_infinity, _index);
        // Stopping earlier coroutines keeps a slow poster download for this reused row's previous
        // contents from landing on the episodes now shown.
        StopAllCoroutines();
        total = IPTVInfinityEpisode.Instance.GetTotalItem();
        // Slot k shows entry _index*4+k. With 6 episodes, row 1 shows 4 and 5 and hides the last
        // two slots; an empty list hides all four.
        if (_index * 4 < total && IPTVInfinityEpisode.Instance.Episode.Count>0)
        {
            text1.text = ArabicFixer.Fix(IPTVInfinityEpisode.Instance.Episode[Index * 4].title.ToUpper());
            // A null info and an empty movie_image both fall back to the series cover, so every
            // shown slot starts an image load.
            if (IPTVInfinityEpisode.Instance.Episode[Index * 4].info != null && !string.IsNullOrEmpty(IPTVInfinityEpisode.Instance.Episode[Index * 4].info.movie_image))
			{
				StartCoroutine(GetSprite_MoviePoster(IPTVInfinityEpisode.Instance.Episode[Index * 4].info.movie_image, avatar1));
			}
			else
			{
				StartCoroutine(GetSprite_MoviePoster(GameController.Instance.currentAvailableChannel_Stream.cover, avatar1));
			}
			item1.SetActive(true);
        }
        else
        {
            item1.SetActive(false);
        }
        if (_index * 4 + 1 < total && IPTVInfinityEpisode.Instance.Episode.Count > 0)
        {
            text2.text = ArabicFixer.Fix(IPTVInfinityEpisode.Instance.Episode[Index * 4 + 1].title.ToUpper());
            if (IPTVInfinityEpisode.Instance.Episode[Index * 4 + 1].info != null && !string.IsNullOrEmpty(IPTVInfinityEpisode.Instance.Episode[Index * 4 + 1].info.movie_image))
			{
				StartCoroutine(GetSprite_MoviePoster(IPTVInfinityEpisode.Instance.Episode[Index * 4 + 1].info.movie_image, avatar2));
			}
			else
			{
				StartCoroutine(GetSprite_MoviePoster(GameController.Instance.currentAvailableChannel_Stream.cover, avatar2));
			}
			item2.SetActive(true);
        }
        else
        {
            item2.SetActive(false);
        }
        if (_index * 4 + 2 < total && IPTVInfinityEpisode.Instance.Episode.Count > 0)
        {
            text3.text = ArabicFixer.Fix(IPTVInfinityEpisode.Instance.Episode[Index * 4 + 2].title.ToUpper());
            if (IPTVInfinityEpisode.Instance.Episode[Index * 4 + 2].info != null && !string.IsNullOrEmpty(IPTVInfinityEpisode.Instance.Episode[Index * 4 + 2].info.movie_image))
			{
				StartCoroutine(GetSprite_MoviePoster(IPTVInfinityEpisode.Instance.Episode[Index * 4 + 2].info.movie_image, avatar3));
			}
			else
			{
				StartCoroutine(GetSprite_MoviePoster(GameController.Instance.currentAvailableChannel_Stream.cover, avatar3));
			}
			item3.SetActive(true);
        }
        else
        {
            item3.SetActive(false);
        }
        if (_index * 4 + 3 < total && IPTVInfinityEpisode.Instance.Episode.Count > 0)
        {
            text4.text = ArabicFixer.Fix(IPTVInfinityEpisode.Instance.Episode[Index * 4 + 3].title.ToUpper());
            if (IPTVInfinityEpisode.Instance.Episode[Index * 4 + 3].info != null && !string.IsNullOrEmpty(IPTVInfinityEpisode.Instance.Episode[Index * 4 + 3].info.movie_image))
			{
				StartCoroutine(GetSprite_MoviePoster(IPTVInfinityEpisode.Instance.Episode[Index * 4 + 3].info.movie_image, avatar4));
			}
			else
			{
				StartCoroutine(GetSprite_MoviePoster(GameController.Instance.currentAvailableChannel_Stream.cover, avatar4));
			}
			item4.SetActive(true);
        }
        else
        {
            item4.SetActive(false);
        }
    }

	/// <summary>
	/// Loads in the same order as the catch-up category rows: default sprite first, then the cached
	/// PNG if ResolvePath finds one, otherwise a WWW download that is shown and written to the
	/// cache.
	/// </summary>
	private IEnumerator GetSprite_MoviePoster(string url, Image movieimg)
	{
        movieimg.sprite = spriteDefault;
        if (!GetImagesFromResources(url))
		{
			WWW www = new WWW(url);
			yield return www;
			// Empty response text counts as a failed load; the default sprite stays and nothing is
			// saved.
			if (!string.IsNullOrEmpty(www.text))
            {
                movieimg.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0f, 0f));
                movieimg.gameObject.SetActive(true);

                StartCoroutine(SaveImageInResources(www.texture, url));
                yield return new WaitForSeconds(0);
            }

            www.Dispose();
			www = null;
		}
		else
		{
			// Builds the same name as ResolvePath, so it reads the file that
			// GetImagesFromResources just found.
			string url2 = url;
			url2 = url2.Replace("/", "");
			url2 = url2.Replace(".", "");
			url2 = url2.Replace(":", "");
			url2 = url2 + ".png";
			var bytes = File.ReadAllBytes(Application.persistentDataPath + "/" + url2);
			// LoadImage replaces the 50x50 starting size with the PNG's own size.
			Texture2D texture = new Texture2D(50, 50);
			texture.LoadImage(bytes);
			texture.Apply();
			movieimg.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0f, 0f));
			movieimg.gameObject.SetActive(true);
		}

	}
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
	/// Writes the PNG only if no cache file exists, so the first saved copy for a url is the one
	/// kept.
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
    /// Removes every '/', '.' and ':' from the url and appends .png; for example, img/a.b:c becomes
    /// imgabc.png under persistentDataPath.
    /// </summary>
    private string ResolvePath(string fileName)
    {
        fileName = fileName.Replace("/", "");
        fileName = fileName.Replace(".", "");
        fileName = fileName.Replace(":", "");
        return Application.persistentDataPath + "/" + fileName + ".png";
    }



    /// <summary>
    /// Each handler selects the episode at its slot position in the current row, so the four
    /// handlers must stay matched to slots 0 to 3.
    /// </summary>
    public void OnPlayButtonClick1()
    {
        GameController.Instance.currentEpisodes = IPTVInfinityEpisode.Instance.Episode[Index * 4];
        GameController.Instance.CheckRecentWatch("EPISODE");
    }
    public void OnPlayButtonClick2()
    {
        GameController.Instance.currentEpisodes = IPTVInfinityEpisode.Instance.Episode[Index * 4 + 1];
        GameController.Instance.CheckRecentWatch("EPISODE");
    }
    public void OnPlayButtonClick3()
    {
        GameController.Instance.currentEpisodes = IPTVInfinityEpisode.Instance.Episode[Index * 4 + 2];
        GameController.Instance.CheckRecentWatch("EPISODE");
    }
    public void OnPlayButtonClick4()
    {
        GameController.Instance.currentEpisodes = IPTVInfinityEpisode.Instance.Episode[Index * 4 + 3];
        GameController.Instance.CheckRecentWatch("EPISODE");
    }
}
