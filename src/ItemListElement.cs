/*
 * One closet cell of DesignView's item list. It is also a row of the remove/reorder-layers
 * window, where DesignView fills itemImage, equivalentItemOnDoll and removeButton itself and
 * Setup is not called. Setup shows the item's picture and its lock icon with the price or level
 * that DesignView.SortList chose. Once the picture is in (SetItemToDoll copies it onto the doll),
 * a tap puts the item on the doll (priced items are paid for when the design is submitted); an item
 * above the player's level only gets the helper's hint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemListElement : PooledScrollRectElement<Item>
{
    public Item itemInfo;
    public Image itemImage;
    public Transform equivalentItemOnDoll;
    public Button removeButton;
    public Button itemButton;
    public Image lockImage;
    public Text lockText;

    public override void Setup(int placement, List<Item> allData)
    {
        StopAllCoroutines();
        itemInfo = allData[placement];
        DesignView.instance.itemsInItemsList.Add(gameObject);
        ShowLock();
        itemButton.onClick.RemoveAllListeners();
        StartCoroutine(DownloadItemImg());
    }

    void ShowLock()
    {
        lockImage.enabled = itemInfo.lockImageEnabled;
        lockText.text = string.Empty;
        if (!itemInfo.lockImageEnabled)
        {
            return;
        }
        switch (itemInfo.spriteState)
        {
            case Item.LockSprite.scLock:
                lockImage.sprite = DesignView.instance.scLockSprite;
                lockText.text = itemInfo.softCurrency.ToString();
                break;
            case Item.LockSprite.hcLock:
                lockImage.sprite = DesignView.instance.hcLockSprite;
                lockText.text = itemInfo.hardCurrency.ToString();
                break;
            case Item.LockSprite.xpLock:
                lockImage.sprite = DesignView.instance.xpLockSprite;
                lockText.text = itemInfo.lockText;
                break;
        }
    }

    IEnumerator DownloadItemImg()
    {
        // The full image, not the thumbnail: SetItemToDoll sizes the item on the doll from it.
        yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(itemInfo.image, itemImage));
        if (itemImage.sprite == null)
        {
            yield break;
        }
        // A worn item stays hidden in the closet, as SetItemToDoll leaves it.
        itemImage.enabled = !DesignView.instance.itemsOnDollGameObjects.ContainsKey(itemInfo.item_id);
        itemButton.onClick.AddListener(() =>
        {
            if (itemInfo.level > GlobalManager.instance.userLevel)
            {
                HelperManager.instance.ItemLockedAction();
            }
            else
            {
                DesignView.instance.SetItemToDoll(itemInfo, gameObject);
            }
        });
    }
}
