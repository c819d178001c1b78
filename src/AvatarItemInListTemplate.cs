/*
 * Shows one avatar item in a pooled scroll list whose entries are reused for new data. Setup
 * clears the button and destroys the sprite left from the previous item. It then loads the new
 * item's texture from Resources by id and wires the button to hand the item to
 * AvatarGeneratorView. imageDownloaded records that a sprite was made, so the next Setup knows to
 * destroy it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class AvatarItemInListTemplate : PooledScrollRectElement<AvatarItem>
{
    public AvatarItem itemInfo;
    public Image itemImage;
    public GameObject loadingCircle;
    public Button itemButton;

    /// <summary>
    /// Counts destroyed sprites. The eleventh one triggers Resources.UnloadUnusedAssets and resets
    /// the count.
    /// </summary>
    int timesDeleted;

    public bool eventAdded;
    public bool imageDownloaded;
    public override void Setup(int placement, List<AvatarItem> allData)
    {
        // A load still running for the previous item would make a second sprite, so it is stopped.
        StopAllCoroutines();
        eventAdded = false;
        // Reused entries keep their old listeners, so those are removed before the new one is
        // added.
        itemButton.onClick.RemoveAllListeners();

        itemInfo = allData[placement];

        // Handle cleaning if changing item set
        if (imageDownloaded)
        {
            DestroyImmediate(itemImage.sprite, true);
            imageDownloaded = false;

            timesDeleted++;

            if (timesDeleted > 10)
            {
                Resources.UnloadUnusedAssets();
                timesDeleted = 0;
            }
        }

        // The resource name is the id as text, so id 42 loads "42".
        StartCoroutine(LoadImageFromResourcesAsync(itemInfo.id.Value, itemImage));

        itemButton.onClick.AddListener(() =>
        {
            StartCoroutine(AvatarGeneratorView.instance.DownloadAndSetItemToFace(itemInfo, this.gameObject.GetComponent<AvatarItemInListTemplate>(), false));
        });
    }

    public IEnumerator LoadImageFromResourcesAsync(int id, Image img)
    {
        loadingCircle.SetActive(true);
        itemImage.enabled = false;

        var request = Resources.LoadAsync<Texture2D>(id.ToString());

        while (!request.isDone)
            yield return null;

        // A missing texture is only logged, and the image is still re-enabled without a new
        // sprite.
        if (request.asset == null)
            print("null: " + id);
        
        var loadedTex = (Texture2D) request.asset;

        if (loadedTex != null)
        {
            var sprite = Sprite.Create(loadedTex, new Rect(0f, 0f, loadedTex.width, loadedTex.height),
                new Vector2(0.5f, 0.5f));
            img.sprite = sprite;
            imageDownloaded = true;
        }
        
        loadingCircle.SetActive(false);
        itemImage.enabled = true;
    }

    public IEnumerator DownloadItemImg(string url)
    {
        loadingCircle.SetActive(true);
        itemImage.enabled = false;
        yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(url, itemImage));
        loadingCircle.SetActive(false);
        itemImage.enabled = true;
        imageDownloaded = true;
    }
}
