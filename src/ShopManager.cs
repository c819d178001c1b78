/*
 * Switches the shop between its category bar, its collections bar and a view with neither, and
 * fills the item grid with pictures for one category. Getting a category fetches its items through
 * Integration and starts SpriteParser's list download into the shared currentSprites list. It
 * passes ArrangeItemsToGrid as the callback, which copies those sprites onto itemImages once every
 * download has finished and then empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour {

	public static ShopManager instance;

    public GameObject categoryBar;

    public GameObject collectionsBar;

    //Product array

    public Image[] itemImages;

    public List<Sprite> currentSprites;

    public List<Item> shirts;

    public List<Item> pants;

    void Awake()
    {
        instance = this;
    }

    public void ShowCategoryBar()
    {
        categoryBar.SetActive(true);
    }

    public void ShowNewClothes()
    {
        categoryBar.SetActive(false);
        collectionsBar.SetActive(false);
    }

    public void ShowCategories()
    {
        categoryBar.SetActive(true);
        collectionsBar.SetActive(false);
    }

    public void ShowCollections()
    {
        categoryBar.SetActive(false);
        collectionsBar.SetActive(true);
    }

    public void GetShirts()
    {
        shirts = Integration.instance.GetListofItems(Integration.Categories.Shirts, 10, true);
        StartCoroutine(SpriteParser.instance.DownloadImgList(
            shirts,
            currentSprites,
            10,
            instance.ArrangeItemsToGrid
            ));
    }

    public void ArrangeItemsToGrid()
    {
        // itemImages needs at least as many entries as currentSprites; ten downloads fill slots 0
        // to 9.
        for (int i = 0; i < currentSprites.Count; i++)
        {
            itemImages[i].sprite = currentSprites[i];
            itemImages[i].preserveAspect = true;
        }
        // Downloads append to this list, so clearing it lets the next category start again at slot
        // 0.
        currentSprites.Clear();
    }

    public void GetPants()
    {
        pants = Integration.instance.GetListofItems(Integration.Categories.Pants);
        StartCoroutine(SpriteParser.instance.DownloadImgList(
            pants,
            currentSprites,
            10,
            instance.ArrangeItemsToGrid
            ));
    }
}
