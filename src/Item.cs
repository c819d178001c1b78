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
