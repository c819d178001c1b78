/*
 * Defines the item data model and its on-screen counterpart. Item carries the properties of one
 * item, and Items wraps a list of them. ItemInfo is a Unity component that keeps an item's
 * position, size, prices, level and lock state next to its UI references. The ItemInfo(Item)
 * constructor copies the shared numeric fields across, and PostItemInfo later reads itemId, the
 * coordinates and layerId back out of an ItemInfo.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Items
{
    public List<Item> Itemslist = new List<Item>();
}

[System.Serializable]
public class ItemInfo : MonoBehaviour
{
    public double xCord, yCord;
    public int layerId;
    public int width, height;
    public int itemId;
    public int itemCategoryId;
    public Integration.Categories category;
    public int softCurrency;
    public int hardCurrency;
    public int level;
    public bool locked;
    public bool addedToPurchaseList;
    public GameObject loadingCircle;

    [Header("References")]
    public Image itemImage;
    public Image lockImage;
    public Text lockText;
    public Text softCurrencyText;
    public Text hardCurrencyText;
    public Text levelText;
    public AvatarItem avatarItemInfo;
    public GameObject itemsToPurchaseListObjectSc;
    public GameObject itemsToPurchaseListObjectHc;

    public ItemInfo()
    {
    }

    /// <summary>
    /// Copies position, size, both ids, both prices and level from the item. layerId and locked are
    /// not set here, so they stay 0 and false, and every reference stays unset.
    /// </summary>
    public ItemInfo(Item item)
    {
        xCord = item.x;
        yCord = item.y;
        width = item.width;
        height = item.height;
        itemId = item.item_id;
        itemCategoryId = item.categoryId;
        softCurrency = item.softCurrency;
        hardCurrency = item.hardCurrency;
        level = item.level;
    }
}

[System.Serializable]
public class Item {
    public int item_id { get; set; }
    public int bodyId { get; set; }
    public int categoryId { get; set; }
    public string image { get; set; }
    public string thumbnailurl { get; set; }
    public int width { get; set; }
    public int height { get; set; }
    public double x { get; set; }
    public double y { get; set; }
    public int softCurrency { get; set; }
    public int hardCurrency { get; set; }
    public int level { get; set; }
    public int sortingValue { get; set; }
    public int collectionId { get; set; }
    public bool locked;
    public bool lockImageEnabled;
    public string lockText;
    /// <summary>
    /// Lists the three lock pictures an item can show; spriteState holds the one chosen for this
    /// item.
    /// </summary>
    public enum LockSprite { hcLock, scLock, xpLock };
    public LockSprite spriteState;
    public bool owned;
}
