/*
 * Holds an avatar item's position, size, ids and UI parts. DownloadItemImage waits for
 * SpriteParser to fill itemImage from a URL, then shows the image and hides the loading object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AvatarItemPrefab : MonoBehaviour
{

    public float posX;
    public float posY;
    public float width;
    public float height;

    public int id;
    public int category_id;

    public Image itemImage;
    public Button itemButton;
    public GameObject loadingImage;

    public IEnumerator DownloadItemImage(string url)
    {
        yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponent(url, itemImage));
        itemImage.enabled = true;
        loadingImage.gameObject.SetActive(false);
        yield return null;
    }
}
