/*
 * Binds one pooled row of the collections list to a Collection, showing its banner and required
 * level. A player whose level meets the collection's level gets a normal banner and a button that
 * opens that collection's items. Otherwise the banner ends tinted with lockColor, the lock icon
 * shows and the button does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopPrefabCollection : PooledScrollRectElement<Collection>
{
    public Image collectionBanner;
    public Button collectionButton;
    public Collection currentCollection;
    public Image lockImage;
    public Text lvlText;
    public Color lockColor;
    public string url;

    public override void Setup(int placement, List<Collection> allData)
    {
        // Rows are reused, so a banner download still running for the previous collection is
        // stopped before it can overwrite this one.
        StopAllCoroutines();
        currentCollection = allData[placement];
        url = currentCollection.url_banner;
        // Clears the previous collection's click handler; locked rows then get none.
        collectionButton.onClick.RemoveAllListeners();
        if (GlobalManager.instance.userAuth.level >= currentCollection.level)
        {
            StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentColorTransition(
                currentCollection.url_banner,
                collectionBanner,
                currentCollection.color
                ));
            collectionButton.onClick.AddListener(() => {
                ShopItemsView.instance.InitShopItemsView(currentCollection.collectionId);
            });
            lockImage.gameObject.SetActive(false);
        } else
        {
            StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentColorTransition(
                currentCollection.url_banner,
                collectionBanner,
                currentCollection.color,
                lockColor
                ));
            lockImage.gameObject.SetActive(true);
        }
        lvlText.text = string.Format("Lvl {0}", currentCollection.level.ToString());
    }
}
