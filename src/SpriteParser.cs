/*
 * Downloads images from URLs as coroutines and turns them into sprites for UI Image components,
 * sprite lists and texture lists, loads numbered sprites from Resources, and saves downloaded
 * images to disk as PNG files. Callers reach it through the static instance and must run each
 * method with StartCoroutine. The downloads share this object's state: most clear isDownloading
 * when their request finishes, so with overlapping requests it reflects only the latest one, and
 * urlDownloadCounter is bumped as most requests finish. Every texture made here starts in the format
 * set in Awake, and every sprite covers the whole texture with a centred pivot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

//This script is used to download and convert photos saved on np with a URL within the system
public class SpriteParser : MonoBehaviour
{

    public Integration data;

	public static SpriteParser instance;

    #region Monobehavior Function

	public GameObject loadingScreen;

    public bool isDownloading;

	public TextureFormat format;

    public int urlDownloadCounter;

    public void Awake()
    {
		instance = this;

        format = TextureFormat.ETC2_RGBA1;
    }

    public void Start()
    {
    }
    #endregion

    #region Sprite Downloaders

	/// <summary>
	/// Each finished download appends one sprite, so with several running together the list follows
	/// completion order, not call order.
	/// </summary>
	public IEnumerator DownloadImgToSpriteList(string url, List<Sprite> list)
	{
		isDownloading = true;

		Texture2D texture = new Texture2D(1, 1, format, false);
		WWW www = new WWW(url);
		yield return www;

		urlDownloadCounter++;
		isDownloading = false;

		www.LoadImageIntoTexture(texture);
		var image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		list.Add(image);
	}

    //sets image to be on the image componenent
    public IEnumerator DownloadImgToImageComponent(string url, Image image)
    {
        // Raises the avatar view's downloadingItem flag for the whole request; it is lowered again
        // whether or not the download failed.
        AvatarGeneratorView.instance.downloadingItem = true;

        isDownloading = true;

        Texture2D texture = new Texture2D(1, 1, format, false);
        WWW www = new WWW(url);
        yield return www;

        urlDownloadCounter++;
        isDownloading = false;

        // On a failed request the image keeps its current sprite.
        if (www.error == null)
        {
            www.LoadImageIntoTexture(texture);
            var img = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            // A destroyed Image compares equal to null in Unity, so a component removed during the
            // wait is skipped.
            if (image != null)
                image.sprite = img;
        }

        AvatarGeneratorView.instance.downloadingItem = false;

    }

    /// <summary>
    /// Same as DownloadImgToImageComponent but without the error check or the avatar view flag.
    /// </summary>
    public IEnumerator DownloadImgToImage(string url, Image image)
    {
        isDownloading = true;

        Texture2D texture = new Texture2D(1, 1, format, false);
        WWW www = new WWW(url);
        yield return www;

        urlDownloadCounter++;
        isDownloading = false;

        www.LoadImageIntoTexture(texture);
        var img = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        if (image != null)
            image.sprite = img;

    }

    /// <summary>
    /// Also appends the loaded texture to textures, in completion order when several run at once.
    /// </summary>
    public IEnumerator DownloadImgToImageComponentAndOutputToTextureArray(string url, Image image, List<Texture2D> textures)
    {
        isDownloading = true;

        Texture2D texture = new Texture2D(1, 1, format, false);
        WWW www = new WWW(url);
        yield return www;

        urlDownloadCounter++;
        isDownloading = false;

        www.LoadImageIntoTexture(texture);
        textures.Add(texture);
        var img = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        if (image != null)
            image.sprite = img;

    }

    /// <summary>
    /// Hides the image until its new sprite is in place so the old one never flashes; after a
    /// failed request it stays hidden.
    /// </summary>
    public IEnumerator DownloadImgToImageComponentSmooth(string url, Image image)
    {

        image.enabled = false;
        Texture2D texture = new Texture2D(1, 1, format, false);
        WWW www = new WWW(url);
        yield return www;

        urlDownloadCounter++;
        isDownloading = false;

        if (www.error == null)
        {
            www.LoadImageIntoTexture(texture);
            var img = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            if (image != null)
            {
                image.sprite = img;
                image.enabled = true;
            }
            www.Dispose();
            www = null;
        }

    }

    /// <summary>
    /// Shows the parsed hex colour, such as "#3366CC", as a plain tinted block while loading,
    /// because the sprite is cleared; the colour is then reset to white so the downloaded sprite
    /// shows untinted.
    /// </summary>
    public IEnumerator DownloadImgToImageComponentColorTransition(string url, Image image, string hexColor)
    {

        image.enabled = true;
		image.sprite = null;

		Color bgColor;
		ColorUtility.TryParseHtmlString(hexColor, out bgColor); 
		image.color = bgColor;

		Texture2D texture = new Texture2D(1, 1, format, false);
        WWW www = new WWW(url);
        yield return www;

        urlDownloadCounter++;
        isDownloading = false;

        www.LoadImageIntoTexture(texture);
        var img = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        if (image != null)
        {
            image.sprite = img;
            image.enabled = true;
            image.color = Color.white;
        }
        

    }

    /// <summary>
    /// Same as the overload above, except the finished sprite keeps fadeColor as its tint, which is
    /// how locked collection banners end up shaded.
    /// </summary>
    public IEnumerator DownloadImgToImageComponentColorTransition(string url, Image image, string hexColor, Color fadeColor)
    {
        image.enabled = true;
        image.sprite = null;

        Color bgColor;
        ColorUtility.TryParseHtmlString(hexColor, out bgColor);
        image.color = bgColor;

        Texture2D texture = new Texture2D(1, 1, format, false);
        WWW www = new WWW(url);
        yield return www;

        urlDownloadCounter++;
        isDownloading = false;

        www.LoadImageIntoTexture(texture);
        var img = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        if (image != null)
        {
            image.sprite = img;
            image.enabled = true;
            image.color = fadeColor;
        }


    }

    /// <summary>
    /// Shows the loading object for the duration of the request and hides the image until the
    /// sprite arrives.
    /// </summary>
    public IEnumerator DownloadImgToImageComponentWithLoading(string url, Image image, GameObject loading)
    {
        image.enabled = false;
        loading.SetActive(true);
        Texture2D texture = new Texture2D(1, 1, format, false);
        WWW www = new WWW(url);
        yield return www;

        urlDownloadCounter++;

        isDownloading = false;

        www.LoadImageIntoTexture(texture);
        var img = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        if (image != null)
        {
            image.enabled = true;
            image.sprite = img;
        }

        loading.SetActive(false);
    }

    public IEnumerator DownloadImgToSprite(string url, Sprite sprite)
    {
        isDownloading = true;

        print(url);
        Texture2D texture = new Texture2D(1, 1, format, false);
        WWW www = new WWW(url);
        yield return www;

        urlDownloadCounter++;
        isDownloading = false;

        www.LoadImageIntoTexture(texture);

        var img = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        if (sprite != null)
        {
            sprite = img;

        }
        else
        {
            sprite = img;

        }
    }

	/// <summary>
	/// Downloads run one after another, since each request is awaited before the next starts, so
	/// sprites are appended in the order of itemsToDownload. itemsToDownload must hold at least
	/// numberToDownload items; with 10 requested, ten sprites are appended and only then is doLast
	/// called.
	/// </summary>
	public IEnumerator DownloadImgList(
		List<Item> itemsToDownload,
		List<Sprite> sprites, 
		int numberToDownload,
		System.Action doLast
    )
    {
        isDownloading = true;

		loadingScreen.SetActive(true);

		for (int i = 0; i < numberToDownload; i++)
        {
			Texture2D texture = new Texture2D(0, 0, format, false);
			WWW www = new WWW(itemsToDownload[i].image);
			yield return www;
			 
			urlDownloadCounter++;

			www.LoadImageIntoTexture(texture);
            var image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            sprites.Add(image);
        }

		// doLast runs while the loading screen is still shown, so the grid is filled before the
		// screen disappears.
		doLast();

		loadingScreen.SetActive(false);
    }
    #endregion
    #region OnDownload Tex2d
    public IEnumerator DownloadImgToTexture(string url, Texture2D tex)
    {
        isDownloading = true;


        WWW www = new WWW(url);
        yield return www;

        urlDownloadCounter++;
        isDownloading = false;

        www.LoadImageIntoTexture(tex);
    }

    #endregion

    #region ANOTHER
    /// <summary>
    /// Loads the sprite named by the id from a Resources folder, e.g. id 42 loads "42"; the image
    /// gets null when no such asset exists.
    /// </summary>
    public void LoadImageFromResources(int id, Image img)
    {
        img.sprite = Resources.Load<Sprite>(id.ToString());
    }

    public IEnumerator LoadImageFromResourcesAsync(int id, Image img)
    {
        ResourceRequest request = Resources.LoadAsync<Sprite>(id.ToString());
        // Polls once per frame until the asynchronous load finishes, so the caller's frame is not
        // blocked.
        while (!request.isDone)
        {
            yield return null;
        }
        if (request.asset == null)
            print("null: " + id);
        img.sprite = (Sprite)request.asset;
    }
    #endregion

    #region Download and Save To Disk
    /// <summary>
    /// Saves the image at url as a PNG in path, named from the digits in the URL minus the first
    /// four.
    /// </summary>
    public IEnumerator LoadAndSaveToDisk(string path, string url)
    {
        isDownloading = true;

        Texture2D texture = new Texture2D(1, 1, format, false);
        WWW www = new WWW(url);
        yield return www;

        isDownloading = false;

        if (www.error == null)
        {

            string result = string.Empty;
            for (int i = 0; i < url.Length; i++)
            {
                if (char.IsDigit(url[i]))
                {
                    result += url[i];
                }
            }

            // For example, digits "12345678" become "5678", giving path + "5678.png"; the URL must
            // contain at least four digits or Substring throws.
            result = result.Substring(4);

            www.LoadImageIntoTexture(texture);
            byte[] imgByte = texture.EncodeToPNG();
            // The texture is only needed to produce the PNG bytes, so it is destroyed right away.
            Destroy(texture);
            // path is joined directly, so it must end with a directory separator.
            var theSavePath = path + result + ".png";
            print(theSavePath);
            File.WriteAllBytes(theSavePath, imgByte);
        }
        else
        {
            print("error at: " + url);
        }

       
    }
    #endregion
}
