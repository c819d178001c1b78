/*
 * Runs the screen where the player dresses a doll for either a challenge or a quest and then
 * submits the result. One of the two InitializeDesign coroutines resets the screen, builds or
 * refreshes the shop list, downloads the doll and any saved garments into fixed per-category
 * containers under the doll image, and wires the submit button. Shop rows and filter buttons fill
 * the item list through the Get...InCollection methods, which all pass through SortList to set
 * lock flags and order. Placing, removing and reordering garments all read and write
 * itemsOnDollGameObjects, and ShowPurchasePopUp later reads it to price the outfit before one of
 * the four Submit methods posts it and opens the reward view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;

/// <summary>
/// Other scripts reach this component through the static instance, and Awake binds the filter
/// buttons at once, so every button reference below must be assigned in the scene before the object
/// wakes.
/// </summary>
public class DesignView : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake; if more than one DesignView wakes, the last one to do so is the one other
    /// scripts see.
    /// </summary>
    public static DesignView instance;

    #region Enums

    /// <summary>
    /// currentCategory holds one of these values so that opening a different shop reapplies the
    /// last filter. The switch in ShowShopItems has no case for UserWardrobe, so that value refills
    /// nothing, and hair has no entry because GetHair does not set currentCategory.
    /// </summary>
    public enum ItemCategories {
        Shirts,
        Pants,
        Skirts,
        Dresses,
        Jackets,
        Shoes,
        Accessories,
        All,
        UserWardrobe,
    }
    #endregion
    #region vars

    #region References
    [Header("References")]
    public Image designViewDoll;

    public Image designViewBackground;

    public Button submitButton;

    public RectTransform itemsRectTransform;

    /// <summary>
    /// These ten buttons are bound once in InitializeButtonEvents. The bags button opens
    /// accessories, and the hair button calls GetHair, which reads the whole catalogue rather than
    /// the open collection.
    /// </summary>
    public Button GetDressesButton;

    public Button GetShirtsButton;

    public Button GetPantsButton;

    public Button GetShoesButton;

    public Button GetBagsButton;

    public Button GetHairItemsButton;

    public Button GetWardrobeItemsButton;

    public Button GetSkirtsButton;

    public Button GetJacketsAndKimonosButton;

    public Button GetAllItemsButton;

    public RectTransform categories;

    /// <summary>
    /// ShowSelectedItems swaps this scroll view's content to whichever list it slides in, and
    /// ShowItems scrolls it back to the top.
    /// </summary>
    public ScrollRect closetScrollRect;

    /// <summary>
    /// Its content height is set by CalculateContentContainerSize so that every purchase row fits.
    /// </summary>
    public ScrollRect itemsOnPurchaseListScrollRect;

    public GameObject itemInListPrefab;

    public GameObject itemOnDollPrefab;
    
    /// <summary>
    /// Filled with the outfit totals by CalculateCost; each text is hidden when its currency adds
    /// nothing and the other does.
    /// </summary>
    public Text purchaseablePopUpSoftCurrOverall;

    public Text purchaseablePopUpHardCurrOverall;

    public Button purchaseablePopUp_BuyButton;

    public Button purchaseablePopUp_CancelButton;

    #endregion
    #region Variables
    [Header("Variables")]

    public bool inTransition;

    public bool showingItems;

    /// <summary>
    /// Used as a per-second Lerp factor: at 5 and 60 frames per second, each frame covers about 8%
    /// of the distance that remains.
    /// </summary>
    public float transitionSpeed;

    /// <summary>
    /// The list that was last handed to ItemList. ChangeSortingOrder sorts this same object again,
    /// so it must still be the visible list when the arrow is pressed.
    /// </summary>
    public List<Item> itemsInViewData;

    public int amountOfItemsToDownload;

    public List<Sprite> currentSprites;

    /// <summary>
    /// List elements for the visible items; ClearItemsInViewObjects, DeleteItem and
    /// RemoveItemThroughRemoveLayeringWindow search it by item id to restore a thumbnail.
    /// </summary>
    public List<GameObject> itemsInItemsList;

    /// <summary>
    /// Filled only by the ItemInfo overload of SetItemToDoll, which also uses it to refuse
    /// duplicates; entries are dropped when an item is removed and cleared by ResetDesignView.
    /// </summary>
    public Dictionary<int, ItemInfo> currentItemsOnDoll = new Dictionary<int, ItemInfo>();

    /// <summary>
    /// Maps an item id to the doll container that shows it. Pricing, the purchase pop-up and both
    /// submit paths read only this dictionary, so an item worn on the doll but missing here is
    /// neither charged nor posted.
    /// </summary>
    public Dictionary<int, GameObject> itemsOnDollGameObjects = new Dictionary<int, GameObject>();

    /// <summary>
    /// Maps an item id to its row in the purchase pop-up; ShowPurchasePopUp destroys the old rows
    /// and rebuilds them on every call, and DeleteItem drops the row of a removed item.
    /// </summary>
    public Dictionary<int, GameObject> itemsOnPurchaseList = new Dictionary<int, GameObject>();

    /// <summary>
    /// Every placed container is appended here, and ResetDesignView does not clear it, so the same
    /// container can appear more than once over several designs.
    /// </summary>
    public List<GameObject> layerIdList = new List<GameObject>();

    public Sprite QuestDoll;

    public GameObject purchasableItemPrefab;

    public Transform purchasableItemsParent;

    public GameObject purchasableItemsPopUp;

    public RectTransform itemsInView;

    public RectTransform currentlyShowingItemsTransform;

    public GameObject backButton;

    /// <summary>
    /// True while the pointer is over the trash area, as set by Enter and cleared by Exit.
    /// </summary>
    public bool readyToDelete;

    public Image trashImage;

    public Sprite currentChallengeBackground;

    public QuestInfo currentQuestInfo;

    public Sprite xpLockSprite;

    public Sprite scLockSprite;

    public Sprite hcLockSprite;

    public Text xpLockText;

    public GameObject scCostObject;

    public GameObject hcCostObject;

    /// <summary>
    /// Static, so it is shared by every instance; the list-filling methods set it true and nothing
    /// in this class sets it back.
    /// </summary>
    public static bool loadingItems;

    public ChallengeInfo currentChallengeInfo;

    public GameObject infoPopUp;

    public Text infoScText;

    public Text infoHcText;

    public Text infoXpText;

    public Text infoDescriptionText;

    /// <summary>
    /// CalculateCost fills softOverall and hardOverall with the sums over every worn item, not only
    /// the locked ones; owned items add nothing because SortList zeroes their prices.
    /// </summary>
    public int softOverall;

    public int hardOverall;

    /// <summary>
    /// The doll-height scale from the most recent SetItemToDoll(Item) call.
    /// </summary>
    public float currentRatio;

    public Text notEnoughText;

    public Image purchasePopUpScImage;

    public Text purchasePopUpScText;

    public Image purchasePopUpHcImage;

    public Text purchasePopUpHcText;

    /// <summary>
    /// The highest level among the worn items, found by CalculateCost and compared with the
    /// player's level in ShowPurchasePopUp.
    /// </summary>
    private int highestLevelInShoppingList;

    public GameObject layerTipObject;

    public GameObject notEnoughItemsPopUp;

    public GameObject buyWithDiamondsObject;

    public Text diamondsBuyAmountText;

    public Button buyWithDiamondsButton;

    public GameObject notEnoughDiamondsPopUp;
    #endregion

    #region HiddenListeners
    [SpaceAttribute(5)]

    private Vector2 hideSpot = new Vector2(-160, -500);

    /// <summary>
    /// Target position that ShowSelectedItems eases the incoming list toward.
    /// </summary>
    private Vector2 scrollSpot = new Vector2(0, -500);
    #endregion

    #endregion
    
    /// <summary>
    /// The instance must be set before the buttons are wired so their handlers can be used right
    /// away. Categories is taken as the list already on show, so the first transition hides it.
    /// </summary>
    private void Awake()
    {
        instance = this;
        InitializeButtonEvents();
        currentlyShowingItemsTransform = categories;
    }

    /// <summary>
    /// Prepares the screen for a challenge. The order matters: ResetDesignView clears the previous
    /// doll and the old submit listener first, then OpenShops builds the shop rows, then the doll
    /// and its garments are downloaded in turn while the loading screen is up, and only after that
    /// is the submit button wired and the loading screen hidden.
    /// </summary>
    public IEnumerator InitializeDesign(ChallengeInfo info)
    {
        layerTipObject.SetActive(false);
        ScreenManager.instance.googleAnalytics.LogScreen("ChallengeDesign");
        designViewDoll.enabled = true;
        SpriteParser.instance.loadingScreen.SetActive(true);
        // Both flags are set so that submission and the info pop-up take the challenge path.
        currentMissionIsChallenge = true;
        GlobalManager.instance.isCurrentMissionAChallenge = true;
        ResetDesignView();
        currentChallengeInfo = info;
        OpenShops();
        if (info.doll != null)
        {
            // The doll image must finish loading before garments are placed, because each garment
            // is scaled from the doll's rect height.
            yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponent(info.doll.img_doll, designViewDoll));
            if (info.doll.items != null)
            {
                foreach (Item i in info.doll.items)
                {
                    // A category of 0 is treated as 6 before AssignContainer runs, so such an item
                    // lands in the hair container; without this it would map to no container.
                    if (i.categoryId == 0)
                    {
                        i.categoryId = 6;
                    }

                    // AssignContainer hands back one of the fixed containers under the doll, so
                    // this reuses an existing child rather than creating one.
                    GameObject container = AssignContainer(i);
                    if (i.categoryId == 6)
                    {
                        container.GetComponent<ItemInfo>().itemCategoryId = 6;
                    }
                    // The garment's catalogue image is waited for before sizing, because
                    // SetNativeSize needs the loaded sprite.
                    yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(
                        Integration.instance.itemList[i.item_id].image,
                        container.GetComponent<Image>()));
                    // worldPositionStays is false so the container keeps its local layout under
                    // the doll.
                    container.GetComponent<Transform>().SetParent(designViewDoll.GetComponent<Transform>(), false);
                    container.GetComponent<Image>().SetNativeSize();

                    Image img = container.GetComponent<Image>();
                    float imgh = img.rectTransform.rect.height;
                    float imgw = img.rectTransform.rect.width;

                    float dollHeight = designViewDoll.GetComponent<RectTransform>().rect.height;
                    // Garment sizes and positions are stored against a doll 800 units tall. For
                    // example, a doll rect 600 high gives ratio 0.75, so a 400×200 garment becomes
                    // 300×150.
                    float ratio = dollHeight / 800.0f;

                    img.rectTransform.sizeDelta = new Vector2(imgw * ratio, imgh * ratio);

                    var current = container.GetComponent<ItemInfo>();
                    current.itemId = i.item_id;
                    current.xCord = i.x;
                    current.yCord = i.y;
                    current.itemCategoryId = i.categoryId;
                    container.GetComponent<ItemInfo>().itemId = i.item_id;
                    if (current.itemCategoryId == 0)
                    {
                        current.itemCategoryId = 6;
                    }

                    double x = i.x;
                    double y = i.y;
                    // The stored y grows downward while UI local y grows upward, hence the
                    // negation: with x 100, y 200 and ratio 0.75 the garment sits at (75, -150).
                    Vector3 pos = new Vector3((float)x * ratio, ((float)(-y)) * ratio, 0);
                    container.GetComponent<Transform>().localPosition = pos;

                    // Dictionary.Add throws if the same item id appears twice in the saved doll.
                    itemsOnDollGameObjects.Add(i.item_id, container);
                    container.GetComponent<Image>().enabled = true;
                }
            }
        }
        else
        {
            // Without a saved doll, the second sprite that ChallengeListView has already
            // downloaded is used as the base doll.
            designViewDoll.sprite = ChallengeListView.instance.downloadedSprites[1];
        }

        if (info.img_bg != null)
        {
            yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(info.img_bg, designViewBackground));
            // Kept so the reward view can show the same background after submission.
            currentChallengeBackground = designViewBackground.sprite;
        }

        GlobalManager.instance.currentlyOnGoingChallengeInfo = info;
        // ResetDesignView removed every earlier listener, so only this one is attached to the
        // submit button.
        submitButton.onClick.AddListener(() =>
        {
            ShowPurchasePopUp();
        });
        SpriteParser.instance.loadingScreen.SetActive(false);
        // The boost pop-up is offered only when no boost was active on entry, it is not the first
        // playthrough, and the player has not turned it off.
        if (!info.boostWasOnWhenEntering && !GlobalManager.instance.firstPlayThrough && !GlobalManager.instance.dontShowBoostPopUp)
        {
            boostPopUp.SetActive(true);
        }
        collectionsWindow.SetActive(true);
    }

    /// <summary>
    /// The quest counterpart of the challenge version. It differs in that the garments and doll
    /// come from the signed-in player's own doll, the doll image is loaded after the garments,
    /// tutorial hints appear on a first playthrough, it asks ScreenManager to show the view itself,
    /// and its boost check ignores dontShowBoostPopUp.
    /// </summary>
    public IEnumerator InitializeDesign(QuestInfo info)
    {
        layerTipObject.SetActive(false);
        ScreenManager.instance.googleAnalytics.LogScreen("InvitationDesign");
        designViewDoll.enabled = true;
        SpriteParser.instance.loadingScreen.SetActive(true);
        currentMissionIsChallenge = false;
        GlobalManager.instance.isCurrentMissionAChallenge = false;
        ResetDesignView();
        GlobalManager.instance.currentlyOnGoingQuestInfo = info;
        currentQuestInfo = info;
        OpenShops();
        if (GlobalManager.instance.firstPlayThrough)
        {
            HelperManager.instance.designGarmentPopUp.SetActive(true);
            HelperManager.instance.designViewHand1.SetActive(true);
        }
        if (info.img_bg != null)
        {
            yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(info.img_bg, designViewBackground));
            currentChallengeBackground = designViewBackground.sprite;
        }

        // The count check assumes that a non-null doll always carries a non-null item list.
        if (GlobalManager.instance.userAuth.doll != null && GlobalManager.instance.userAuth.doll.items.Count > 0)
        {
            foreach (Item itm in GlobalManager.instance.userAuth.doll.items)
            {
                if (itm.categoryId == 0)
                {
                    itm.categoryId = 6;
                }

                // As in the challenge path, a category of 0 was already mapped to 6 above, so
                // AssignContainer returns the hair container for it.
                GameObject container = AssignContainer(itm);
                if (itm.categoryId == 6)
                {
                    container.GetComponent<ItemInfo>().itemCategoryId = 6;
                }
                yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(
                    Integration.instance.itemList[itm.item_id].image,
                    container.GetComponent<Image>()));
                container.GetComponent<Transform>().SetParent(designViewDoll.GetComponent<Transform>(), false);
                container.GetComponent<Image>().SetNativeSize();

                Image img = container.GetComponent<Image>();
                float imgh = img.rectTransform.rect.height;
                float imgw = img.rectTransform.rect.width;

                float dollHeight = designViewDoll.GetComponent<RectTransform>().rect.height;
                // Garments are scaled from the doll's layout rect, not its sprite, which is why
                // they can be placed before the doll image below has loaded.
                float ratio = dollHeight / 800.0f;

                img.rectTransform.sizeDelta = new Vector2(imgw * ratio, imgh * ratio);

                var current = container.GetComponent<ItemInfo>();
                current.itemId = itm.item_id;
                current.xCord = itm.x;
                current.yCord = itm.y;
                current.itemCategoryId = itm.categoryId;
                if (current.itemCategoryId == 0)
                {
                    current.itemCategoryId = 6;
                }

                double x = itm.x;
                double y = itm.y;
                Vector3 pos = new Vector3((float)x * ratio, ((float)(-y)) * ratio, 0);
                container.GetComponent<Transform>().localPosition = pos;

                // Dictionary.Add throws if the player's saved doll lists the same item id twice.
                itemsOnDollGameObjects.Add(itm.item_id, container);
                container.GetComponent<Image>().enabled = true;
            }
        }

        if (GlobalManager.instance.userAuth.doll != null)
        {
            // The doll image is loaded last here, after every garment is already on it.
            yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(
                GlobalManager.instance.userAuth.doll.img_doll,
                designViewDoll));
        }

        GlobalManager.instance.currentlyOnGoingQuestInfo = info;
        submitButton.onClick.AddListener(() =>
        {
            ShowPurchasePopUp();
        });
        SpriteParser.instance.loadingScreen.SetActive(false);
        // Only the quest path switches screens from here; the challenge path leaves that to its
        // caller.
        ScreenManager.instance.ShowDesignView();
        if (!info.boostWasOnWhenEntering && !GlobalManager.instance.firstPlayThrough)
        {
            boostPopUp.SetActive(true);
        }
        collectionsWindow.SetActive(true);
    }

    /// <summary>
    /// AddListener stacks handlers, so this must run once; Awake is the only caller shown.
    /// </summary>
    public void InitializeButtonEvents()
    {
        GetShirtsButton.onClick.AddListener(() => { GetShirtsInCollection(); });
        GetPantsButton.onClick.AddListener(() => { GetPantsInCollection(); });
        GetShoesButton.onClick.AddListener(() => { GetShoesInCollection(); });
        GetBagsButton.onClick.AddListener(() => { GetAccessoriesInCollection(); });
        GetHairItemsButton.onClick.AddListener(() => { GetHair(); });
        GetWardrobeItemsButton.onClick.AddListener(() => { GetUserWardrobeItems(); });
        GetDressesButton.onClick.AddListener(() => { GetDressesInCollection(); });
        GetSkirtsButton.onClick.AddListener(() => { GetSkirtsInCollection(); });
        GetJacketsAndKimonosButton.onClick.AddListener(() => { GetJacketsInCollection(); });
        GetAllItemsButton.onClick.AddListener(() => { GetAllItemsInCollection(); });
    }

    /// <summary>
    /// Returns the screen to an empty doll with the shop list visible. It hides and blanks every
    /// layer-window row, frees the textures of all doll containers, clears their price and lock
    /// data so stale values cannot reach pricing, and then clears the visible list and both doll
    /// dictionaries.
    /// </summary>
    public void ResetDesignView()
    {
        // Each row is briefly activated, its sprite and the sprite of its doll counterpart are
        // cleared, and the row is then deactivated again.
        for (int i = 0; i < removeLayerItemsParent.childCount; i++)
        {
            var current = removeLayerItemsParent.GetChild(i);
            current.gameObject.SetActive(true);
            current.GetComponent<ItemListElement>().itemImage.sprite = null;
            if (current.GetComponent<ItemListElement>().equivalentItemOnDoll != null)
            {
                current.GetComponent<ItemListElement>().equivalentItemOnDoll.GetComponent<Image>().sprite = null;
                current.GetComponent<ItemListElement>().equivalentItemOnDoll.GetComponent<Image>().enabled = false;
            }
            removeLayerItemsParent.GetChild(i).gameObject.SetActive(false);
        }

        Transform dollTransform = designViewDoll.GetComponent<Transform>();
        for (int i = 0; i < dollTransform.childCount; i++)
        {
            var current = dollTransform.GetChild(i);

            // DestroyImmediate with allowDestroyingAssets true frees the texture itself, so it is
            // only called on containers that still show a sprite.
            if (current.GetComponent<Image>().sprite != null)
            {
                DestroyImmediate(current.GetComponent<Image>().mainTexture, true);
            }
            current.GetComponent<Image>().enabled = false;
            ItemInfo currentInfo = current.GetComponent<ItemInfo>();
            currentInfo.softCurrency = 0;
            currentInfo.hardCurrency = 0;
            currentInfo.level = 0;
            currentInfo.locked = false;
        }

        ClearItemsInViewObjects();
        itemsOnDollGameObjects.Clear();
        currentItemsOnDoll.Clear();
        // This drops the previous design's submit handler so the next InitializeDesign attaches
        // exactly one.
        submitButton.onClick.RemoveAllListeners();
        itemsWindow.SetActive(false);
        collectionsWindow.SetActive(true);
        removeLayerWindow.SetActive(false);
        collectionsButtonObject.SetActive(true);
        backFromRemoveLayeringButton.SetActive(false);
        categoriesObject.SetActive(true);
        sortByPriceButtonObject.SetActive(true);
        // -1 makes sure the first ShowShopItems call after a reset does not take its early return
        // for an already-open collection.
        currentCollectionId = -1;
    }

    /// <summary>
    /// Hides the list on show at once by moving it to hideSpot, then eases the new list toward
    /// scrollSpot every frame. When it is within 1 unit it snaps into place, becomes the scroll
    /// view's content and the current list, and inTransition is cleared.
    /// </summary>
    public IEnumerator ShowSelectedItems(RectTransform itemListToShow)
    {
        inTransition = true;
        Debug.Log("alkoi");
        if (currentlyShowingItemsTransform != null)
        {
            currentlyShowingItemsTransform.anchoredPosition = hideSpot;
        }

        while (true)
        {
            Debug.Log("transition");
            itemListToShow.anchoredPosition = Vector2.Lerp(
                itemListToShow.anchoredPosition,
                scrollSpot,
                transitionSpeed * Time.deltaTime);
            // The coroutine yields before the distance check, so a transition always lasts at
            // least one frame, even if the list starts in place.
            yield return null;
            if (Vector2.Distance(itemListToShow.anchoredPosition, scrollSpot) < 1)
            {
                itemListToShow.anchoredPosition = scrollSpot;
                closetScrollRect.content = itemListToShow;
                currentlyShowingItemsTransform = itemListToShow;
                inTransition = false;
                break;
            }
        }
    }

    public IEnumerator ShowItems()
    {
        // A normalizedPosition of (1,1) is the top of the scroll view, so each new list starts
        // scrolled to its first row.
        closetScrollRect.normalizedPosition = Vector2.one;
        itemsRectTransform.anchoredPosition = Vector2.zero;
        yield return null;
    }

    public void ShowCategories()
    {
        StartCoroutine(ShowSelectedItems(categories));
    }

    /// <summary>
    /// Builds a list of every catalogue item whose id is in the player's wardrobe and shows it,
    /// marking wardrobe mode first so that SortList does not move owned items to the end. When
    /// nothing matches, ItemList gets no new list, but the old list objects have already been
    /// cleared.
    /// </summary>
    public void GetUserWardrobeItems()
    {
        ClearItemsInViewObjects();
        loadingItems = true;
        StartCoroutine(ShowItems());
        List<Item> userWardrobeitems = new List<Item>();
        // The target count comes from Integration's wardrobe, while matching is done against the
        // signed-in player's wardrobe; the break only leaves the inner loop.
        int numberOfItems = Integration.instance.wardrobe.Count;
        int n = 0;
        foreach (Item item in Integration.instance.itemList.Values)
        {
            foreach (int wardrobeItem in GlobalManager.instance.userAuth.wardrobe)
            {
                if (wardrobeItem == item.item_id)
                {
                    n++;
                    userWardrobeitems.Add(item);
                    if (n == numberOfItems)
                    {
                        break;
                    }
                }
            }
        }
        if (userWardrobeitems.Count > 0)
        {
            userWardrobeInList = true;
            itemsInViewData = userWardrobeitems;
            SortList(userWardrobeitems);
            ItemList.instance.SetItems(userWardrobeitems);
        }
        // Setting All makes a later shop switch show that shop's full list.
        currentCategory = ItemCategories.All;
        currentCollection = userWardrobeitems;
        SetFilterColor(allImage);
    }

    /// <summary>
    /// Whole-catalogue version of the shirts filter; it ignores the open collection and does not
    /// change currentCategory or the filter highlight.
    /// </summary>
    public void GetShirts()
    {
        ClearItemsInViewObjects();
        loadingItems = true;
        StartCoroutine(ShowItems());
        // Clear empties the list object the field pointed at before it is replaced, so any other
        // holder of that object, such as currentCollection after a wardrobe view, sees it emptied
        // too.
        itemsInViewData.Clear();
        itemsInViewData = Integration.instance.GetShirts();
        SortList(itemsInViewData);
        ItemList.instance.SetItems(itemsInViewData);
    }

    /// <summary>
    /// Whole-catalogue dresses list, following the same clear, fetch, sort and show sequence as
    /// GetShirts.
    /// </summary>
    public void GetDresses()
    {
        ClearItemsInViewObjects();
        loadingItems = true;
        StartCoroutine(ShowItems());
        itemsInViewData.Clear();
        itemsInViewData = Integration.instance.GetDresses();
        SortList(itemsInViewData);
        ItemList.instance.SetItems(itemsInViewData);
    }

    /// <summary>
    /// Whole-catalogue jackets and kimonos list, built in the same way as GetShirts.
    /// </summary>
    public void GetJacketsAndKimonos()
    {
        ClearItemsInViewObjects();
        loadingItems = true;
        StartCoroutine(ShowItems());
        itemsInViewData.Clear();
        itemsInViewData = Integration.instance.GetJacketsAndKimonos();
        SortList(itemsInViewData);
        ItemList.instance.SetItems(itemsInViewData);
    }

    /// <summary>
    /// Whole-catalogue accessories list, built in the same way as GetShirts.
    /// </summary>
    public void GetAccessories()
    {
        ClearItemsInViewObjects();
        loadingItems = true;
        StartCoroutine(ShowItems());
        itemsInViewData.Clear();
        itemsInViewData = Integration.instance.GetAccessories();
        SortList(itemsInViewData);
        ItemList.instance.SetItems(itemsInViewData);
    }

    /// <summary>
    /// Whole-catalogue skirts list, built in the same way as GetShirts.
    /// </summary>
    public void GetSkirts()
    {
        ClearItemsInViewObjects();
        loadingItems = true;
        StartCoroutine(ShowItems());
        itemsInViewData.Clear();
        itemsInViewData = Integration.instance.GetSkirts();
        SortList(itemsInViewData);
        ItemList.instance.SetItems(itemsInViewData);
    }

    /// <summary>
    /// Whole-catalogue shoes and socks list, built in the same way as GetShirts.
    /// </summary>
    public void GetShoesAndSocks()
    {
        ClearItemsInViewObjects();
        loadingItems = true;
        StartCoroutine(ShowItems());
        itemsInViewData.Clear();
        itemsInViewData = Integration.instance.GetShoesAndSocks();
        SortList(itemsInViewData);
        ItemList.instance.SetItems(itemsInViewData);
    }

    /// <summary>
    /// Whole-catalogue list of pants, shorts and swimsuits, built in the same way as GetShirts.
    /// </summary>
    public void GetPantsAndSwimSuits()
    {
        ClearItemsInViewObjects();
        loadingItems = true;
        StartCoroutine(ShowItems());
        itemsInViewData.Clear();
        itemsInViewData = Integration.instance.GetPantsShortsAndSwimsuits();
        SortList(itemsInViewData);
        ItemList.instance.SetItems(itemsInViewData);
    }

    /// <summary>
    /// Unlike the other filters, hair is not passed through SortList, so it keeps Integration's
    /// order and its lock flags are not recomputed here.
    /// </summary>
    public void GetHair()
    {
        ClearItemsInViewObjects();
        loadingItems = true;
        StartCoroutine(ShowItems());
        itemsInViewData.Clear();
        itemsInViewData = Integration.instance.GetHair();
        ItemList.instance.SetItems(itemsInViewData);
        SetFilterColor(hairImage);
    }

    public void GetAll()
    {

    }

    /// <summary>
    /// Tint for the active filter icon; SetFilterColor sets the icon it leaves back to white.
    /// </summary>
    [SerializeField] private Color currentlySelectedFilterColor;
    private Image currentlySelectedFilter;
    /// <summary>
    /// Tint for shop rows whose level is above the player's, set in OpenShops.
    /// </summary>
    [SerializeField] private Color lockedColor;

    public GameObject userWardrobe;

    /// <summary>
    /// Keeps shop rows from being added to shopButtonObjects more than once.
    /// </summary>
    private bool orderListInstantiated;

    /// <summary>
    /// True while the open list is the player's wardrobe (collection id 0); SortList then leaves
    /// owned items in their sorted place instead of moving them to the end.
    /// </summary>
    private bool userWardrobeInList;
    [SerializeField] private Color userWardrobeColor;
    public RectTransform sortOrderArrow;

    /// <summary>
    /// Flips the price order, mirrors the arrow by negating its z angle (90 becomes -90), and sorts
    /// and resends the current list, so the arrow and the list order always change together.
    /// </summary>
    public void ChangeSortingOrder()
    {
        listSortedExpensiveOnTop = !listSortedExpensiveOnTop;
        float zRot = -sortOrderArrow.rotation.eulerAngles.z;
        sortOrderArrow.eulerAngles = new Vector3(0, 0, zRot);
        SortList(itemsInViewData);
        ItemList.instance.SetItems(itemsInViewData);
    }

    [Header("Animations")]
    public AnimationCurve purchasePopUpCurve;

    public float purchasePopUpSpeed;

    public bool listSortedExpensiveOnTop;

    /// <summary>
    /// Sorts in place and sets each item's lock state for display. The final order is free items
    /// first, then priced items by sortingValue, then owned items last unless the wardrobe is being
    /// shown. For example, with prices ascending and items [owned A, 50-coin B, free C, 20-coin D],
    /// the result is [C, D, B, A].
    /// </summary>
    public void SortList(List<Item> itemList)
    {
        // List.Sort is not stable, so items with equal sortingValue may come out in any order.
        itemList.Sort((Item a, Item b) =>
        {
            if (!listSortedExpensiveOnTop)
            {
                return a.sortingValue.CompareTo(b.sortingValue);
            }
            else
            {
                return b.sortingValue.CompareTo(a.sortingValue);
            }
        });
        int i = -1;
        int ind = -1;

        List<Item> notSortingItems = new List<Item>();
        List<Item> itemListOnTop = new List<Item>();
        foreach (Item item in itemList)
        {
            i++;
            // Owned items are shown as free and unlocked; their prices and level are zeroed so
            // that CalculateCost charges nothing for them once worn.
            if (GlobalManager.instance.wardDrobe.Contains(item.item_id))
            {
                ind++;
                item.lockImageEnabled = false;
                item.locked = false;
                if (!userWardrobeInList)
                {
                    itemListOnTop.Add(item);
                }
                item.hardCurrency = 0;
                item.softCurrency = 0;
                item.level = 0;
                item.owned = true;
                continue;
            }
            // The lock checks run in order and each later one overwrites spriteState, so the level
            // lock beats the diamond lock, which beats the coin lock. For example, an item costing
            // 50 coins and 5 diamonds at level 3, with the player at level 2, ends with the level
            // lock and the text "3".
            if (item.softCurrency > 0)
            {
                item.spriteState = Item.LockSprite.scLock;
                item.lockImageEnabled = true;
                item.locked = true;
            }
            // locked means the item must be bought before submission, so any priced item is locked
            // even when the player can afford it.
            if (item.softCurrency > GlobalManager.instance.currentSoftCurrency
                || item.level > GlobalManager.instance.userLevel
                || item.hardCurrency > GlobalManager.instance.currentHardCurrency)
            {
                item.locked = true;
            }
            if (item.hardCurrency > 0)
            {
                item.spriteState = Item.LockSprite.hcLock;
                item.lockImageEnabled = true;
                item.locked = true;
            }
            if (item.level > GlobalManager.instance.userLevel)
            {
                item.spriteState = Item.LockSprite.xpLock;
                item.lockImageEnabled = true;
                item.lockText = item.level.ToString();
                item.locked = true;
            }
            // Items at level 0 or 1 that cost nothing are unlocked and gathered to move to the
            // front; an item that only needs a level above 1 stays in place.
            if ((item.level == 0 && item.hardCurrency == 0 && item.softCurrency == 0) ||
                (item.level == 1 && item.hardCurrency == 0 && item.softCurrency == 0))
            {
                item.lockImageEnabled = false;
                item.locked = false;
                // i tracks the foreach position, so itemList[i] is the current item.
                notSortingItems.Add(itemList[i]);
            }
        }

        // Removing and then inserting the whole batch at index 0 puts the free items first while
        // keeping their sorted order.
        foreach (Item item in notSortingItems)
        {
            itemList.Remove(item);
        }
        itemList.InsertRange(0, notSortingItems);
        // Owned items gathered above are moved to the end, again keeping their sorted order among
        // themselves.
        for (int i2 = 0; i2 < itemListOnTop.Count; i2++)
        {
            itemList.Remove(itemListOnTop[i2]);
        }
        itemList.AddRange(itemListOnTop);
    }

    /// <summary>
    /// Shows the element's loading spinner while the image downloads and shows the image once it
    /// has arrived; a sender without an ItemInfo gets nothing.
    /// </summary>
    public IEnumerator DownloadItemImg(string url, GameObject sender)
    {
        ItemInfo info = sender.GetComponent<ItemInfo>();
        if (info != null)
        {
            if (info.loadingCircle != null)
            {
                info.loadingCircle.SetActive(true);
            }

            yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponent(
                url,
                info.itemImage));

            if (info.loadingCircle != null)
            {
                info.loadingCircle.SetActive(false);
            }

            if (info.itemImage != null)
            {
                info.itemImage.enabled = true;
            }
        }
    }

    /// <summary>
    /// Destroys a list object only when its image reports a main texture, freeing that texture
    /// first; the tracking list is emptied either way. Unused assets are then unloaded and a full
    /// garbage collection forced, both of which run on every list switch.
    /// </summary>
    public void ClearItemsInViewObjects()
    {
        foreach (GameObject itm in itemsInItemsList)
        {

            if (itm != null && itm.GetComponent<ItemInfo>() != null)
            {
                itm.GetComponent<ItemInfo>().itemImage.enabled = true;
                if (itm.GetComponent<ItemInfo>().itemImage.mainTexture != null)
                {
                    DestroyImmediate(itm.GetComponent<ItemInfo>().itemImage.mainTexture, true);
                    itm.GetComponent<ItemInfo>().itemImage.enabled = true;
                    Destroy(itm);
                }
            }
        }
        itemsInItemsList.Clear();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Puts an item on the doll from an ItemInfo sender by copying the sender's pixels into a new
    /// texture in the item's category container, scaling and placing it against the doll, and
    /// copying its price and lock data. It returns early when the id is already in
    /// currentItemsOnDoll, and Dictionary.Add throws when the id is already in
    /// itemsOnDollGameObjects.
    /// </summary>
    public void SetItemToDoll(ItemInfo info, GameObject sender)
    {
        if (currentItemsOnDoll.ContainsKey(info.itemId))
        {
            return;
        }

        if (sender != null && sender.GetComponent<ItemInfo>() != null)
        {
            sender.GetComponent<ItemInfo>().itemImage.enabled = false;
        }
        GameObject newItem = AssignContainer(info);
        newItem.gameObject.tag = "ItemOnDoll";
        int width = (int)sender.GetComponent<ItemInfo>().itemImage.sprite.rect.width;
        int height = (int)sender.GetComponent<ItemInfo>().itemImage.sprite.rect.height;

        // The pixels are copied from the texture's bottom-left corner at the sprite's size, which
        // matches the sprite only when the sprite covers its whole texture.
        Texture2D tex2D = new Texture2D(width, height);
        tex2D.SetPixels(0, 0, width, height, sender.GetComponent<ItemInfo>().itemImage.sprite.texture.GetPixels(0, 0, width, height));
        tex2D.Apply();
        Sprite sp = Sprite.Create(tex2D, new Rect(0, 0, width, height), new Vector2(50, 50));
        newItem.GetComponent<Image>().sprite = sp;

        Image img = newItem.GetComponent<Image>();
        float imgh = img.rectTransform.rect.height;
        float imgw = img.rectTransform.rect.width;

        float dollHeight = designViewDoll.GetComponent<RectTransform>().rect.height;
        float ratio = dollHeight / 800.0f;

        // With the doll 400 high the ratio is 0.5, so the container's current 300×600 size becomes
        // 150×300.
        img.rectTransform.sizeDelta = new Vector2(imgw * ratio, imgh * ratio);
        newItem.GetComponent<Transform>().localPosition = new Vector3((float)(info.xCord * ratio), (float)((-info.yCord * ratio)), 0);

        var newItemInfo = newItem.GetComponent<ItemInfo>();
        newItemInfo.itemId = info.itemId;
        // The caller's info gets the count of currentItemsOnDoll as its layer, while the new
        // container gets the count of itemsOnDollGameObjects; both counts are taken before this
        // item is added.
        info.layerId = currentItemsOnDoll.Count;
        newItemInfo.xCord = info.xCord;
        newItemInfo.yCord = info.yCord;
        newItemInfo.softCurrency = sender.GetComponent<ItemInfo>().softCurrency;
        newItemInfo.hardCurrency = sender.GetComponent<ItemInfo>().hardCurrency;
        newItemInfo.level = sender.GetComponent<ItemInfo>().level;
        newItemInfo.locked = sender.GetComponent<ItemInfo>().locked;
        newItemInfo.layerId = itemsOnDollGameObjects.Values.Count;

        layerIdList.Add(newItem);

        currentItemsOnDoll.Add(info.itemId, info);
        itemsOnDollGameObjects.Add(info.itemId, newItem);
    }

    /// <summary>
    /// UI draws later siblings over earlier ones, so making the first hair container the last child
    /// keeps hair above the other garments. The layer ids are then renumbered on the next frame to
    /// match the new order.
    /// </summary>
    public void SortItemLayersHairOnTop()
    {
        for (int i = 0; i < designViewDoll.GetComponent<Transform>().childCount; i++)
        {
            if (designViewDoll.GetComponent<Transform>().GetChild(i).GetComponent<ItemInfo>().itemCategoryId == 6)
            {
                designViewDoll.GetComponent<Transform>().GetChild(i).SetAsLastSibling();
                break;
            }
        }
        StartCoroutine(SortItemLayers());
    }

    /// <summary>
    /// Puts an item chosen in the list onto the doll. Since each category has only one container, a
    /// container already showing another item first has that item released through DeleteItem. The
    /// list thumbnail's texture is cloned so the doll keeps its own copy, the container is scaled
    /// and placed against the doll height, and the source's price and lock data are copied for
    /// pricing.
    /// </summary>
    public void SetItemToDoll(Item info, GameObject sender)
    {
        // The first-playthrough hint and the one-time layer tip run before the duplicate check, so
        // they also fire when the item is already worn.
        if (GlobalManager.instance.firstPlayThrough && !firstItemOn)
        {
            HelperManager.instance.designGarmentPopUp.SetActive(false);
            FadeTutorialPopUpWrapper();
            firstItemOn = true;
        }

        // The layerTip key is saved at once, so the reorder tip shows only once on this device and
        // never on a first playthrough.
        if (!PlayerPrefs.HasKey("layerTip") && !GlobalManager.instance.firstPlayThrough)
        {
            PlayerPrefs.SetInt("layerTip", 1);
            PlayerPrefs.Save();
            StartCoroutine(FadeInTutorialPopUp("You can reorder the clothes by pressing the Remove / Reorder button and dragging the items up or down"));
        }
        if (itemsOnDollGameObjects.ContainsKey(info.item_id))
        {
            return;
        }

        if (sender != null && sender.GetComponent<ItemInfo>() != null && sender.GetComponent<ItemInfo>().itemImage != null)
        {
            sender.GetComponent<ItemInfo>().itemImage.enabled = false;
        }
        GameObject newItem = AssignContainer(info);
        newItem.gameObject.tag = "ItemOnDoll";
        newItem.GetComponent<Image>().enabled = true;
        ItemInfo newItemInfo = newItem.GetComponent<ItemInfo>();
        // A non-zero itemId means the container still holds an earlier item. DeleteItem is given
        // that earlier item's data, so its list thumbnail comes back and its dictionary entries go
        // before the new item takes the slot.
        if (newItemInfo.itemId != 0)
        {
            DeleteItem(newItemInfo);
        }

        int width = (int)sender.GetComponent<ItemListElement>().itemImage.sprite.rect.width;
        int height = (int)sender.GetComponent<ItemListElement>().itemImage.sprite.rect.height;

        Texture2D tex2D = Instantiate(sender.GetComponent<ItemListElement>().itemImage.sprite.texture);
        Sprite sp = Sprite.Create(tex2D, new Rect(0, 0, width, height), new Vector2(50, 50));
        newItem.GetComponent<Image>().sprite = sp;
        // The size is set to the sprite's pixel size first, so the scaling below starts from
        // native size: a 400×600 sprite on a doll 1200 high (ratio 1.5) ends up 600×900.
        newItem.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(width, height);

        Image img = newItem.GetComponent<Image>();
        float imgh = img.rectTransform.rect.height;
        float imgw = img.rectTransform.rect.width;

        float dollHeight = designViewDoll.GetComponent<RectTransform>().rect.height;
        float ratio = dollHeight / 800.0f;

        currentRatio = ratio;

        img.rectTransform.sizeDelta = new Vector2(imgw * ratio, imgh * ratio);
        newItem.GetComponent<Transform>().localPosition = new Vector3((float)(info.x * ratio), (float)(-info.y * ratio), 0);

        ItemInfo newItemInfo1 = newItemInfo;
        newItemInfo1.itemId = info.item_id;
        newItemInfo1.xCord = info.x;
        newItemInfo1.yCord = info.y;
        newItemInfo1.softCurrency = sender.GetComponent<ItemListElement>().itemInfo.softCurrency;
        newItemInfo1.hardCurrency = sender.GetComponent<ItemListElement>().itemInfo.hardCurrency;
        newItemInfo1.level = sender.GetComponent<ItemListElement>().itemInfo.level;
        newItemInfo1.locked = sender.GetComponent<ItemListElement>().itemInfo.locked;
        // The layer id is a provisional count; SortItemLayersHairOnTop renumbers every container
        // by sibling index on the next frame.
        newItemInfo1.layerId = itemsOnDollGameObjects.Values.Count;
        newItemInfo1.itemCategoryId = info.categoryId;
        layerIdList.Add(newItem);
        SortItemLayersHairOnTop();

        // Unlike the ItemInfo overload, this one does not add the item to currentItemsOnDoll.
        itemsOnDollGameObjects.Add(info.item_id, newItem);
        sender.GetComponent<ItemListElement>().itemImage.enabled = false;
    }

    /// <summary>
    /// Maps a catalogue category id to one of the eight fixed containers. Any id not listed returns
    /// null, and callers dereference the result right away, so a new category id must be added
    /// here, and in the ItemInfo overload below, before such items can be placed.
    /// </summary>
    public GameObject AssignContainer(Item info)
    {
        if (info.categoryId == 6)
        {
            return hairContainer;
        }
        else if (info.categoryId == 3 || info.categoryId == 128973242 || info.categoryId == 207258234)
        {
            return pantsShortsSwimsuitsContainer;
        }
        else if (info.categoryId == 16 || info.categoryId == 119337152 || info.categoryId == 207257998)
        {
            return shirtsContainer;
        }
        else if (info.categoryId == 21 || info.categoryId == 174)
        {
            return dressContainer;
        }
        else if (info.categoryId == 28 || info.categoryId == 115)
        {
            return jacketsAndKimonosContainer;
        }
        else if (info.categoryId == 188 || info.categoryId == 128983448 || info.categoryId == 164 || info.categoryId == 168 || info.categoryId == 11 || info.categoryId == 162 || info.categoryId == 156)
        {
            return accessoriesContainer;
        }
        else if (info.categoryId == 19)
        {
            return skirtsContainer;
        }
        else if (info.categoryId == 192 || info.categoryId == 223)
        {
            return shoesAndSocksContainer;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Same table as the Item overload but keyed on itemCategoryId; the two must be changed
    /// together. It also prints the id it receives.
    /// </summary>
    public GameObject AssignContainer(ItemInfo info)
    {
        print(info.itemCategoryId);
        if (info.itemCategoryId == 6)
        {
            return hairContainer;
        }
        else if (info.itemCategoryId == 3 || info.itemCategoryId == 128973242 || info.itemCategoryId == 207258234)
        {
            return pantsShortsSwimsuitsContainer;
        }
        else if (info.itemCategoryId == 16 || info.itemCategoryId == 119337152 || info.itemCategoryId == 207257998)
        {
            return shirtsContainer;
        }
        else if (info.itemCategoryId == 21 || info.itemCategoryId == 174)
        {
            return dressContainer;
        }
        else if (info.itemCategoryId == 28 || info.itemCategoryId == 115)
        {
            return jacketsAndKimonosContainer;
        }
        else if (info.itemCategoryId == 188 || info.itemCategoryId == 128983448 || info.itemCategoryId == 164 || info.itemCategoryId == 168 || info.itemCategoryId == 11 || info.itemCategoryId == 162 || info.itemCategoryId == 156)
        {
            return accessoriesContainer;
        }
        else if (info.itemCategoryId == 19)
        {
            return skirtsContainer;
        }
        else if (info.itemCategoryId == 192 || info.itemCategoryId == 223)
        {
            return shoesAndSocksContainer;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Waits for SpriteParser to load the image into the given Image component, so a caller can
    /// yield on it.
    /// </summary>
    public IEnumerator DownloadHiDefImage(string url, Image img)
    {
        yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponent(url, img));
    }

    /// <summary>
    /// One fixed child of the doll per garment slot. Their order among the doll's children is the
    /// drawing order, which ReorderLayersByLayerWindow and SortItemLayersHairOnTop change.
    /// </summary>
    [Header("Containers")]
    public GameObject hairContainer;

    public GameObject pantsShortsSwimsuitsContainer;

    public GameObject shirtsContainer;

    public GameObject dressContainer;

    public GameObject jacketsAndKimonosContainer;

    public GameObject accessoriesContainer;

    public GameObject skirtsContainer;

    public GameObject shoesAndSocksContainer;

    /// <summary>
    /// Takes an item off the doll's records. It drops its purchase-pop-up row, gives the item's
    /// sprite back to its visible list element, and removes it from both dictionaries; missing keys
    /// are tolerated. The container's image is left as it is, and SetItemToDoll overwrites it right
    /// after calling this.
    /// </summary>
    public void DeleteItem(ItemInfo info)
    {
        // The renumbering coroutine waits a frame, so it runs after the removal below is done.
        StartCoroutine(SortItemLayers());
        if (itemsOnPurchaseList.ContainsKey(info.itemId))
        {
            Destroy(itemsOnPurchaseList[info.itemId]);
            itemsOnPurchaseList.Remove(info.itemId);
        }
        bool destroy = true;

        foreach (GameObject item in itemsInItemsList)
        {
            if (item != null && item.GetComponent<ItemListElement>() != null && item.GetComponent<ItemListElement>().itemInfo.item_id == info.itemId)
            {
                item.GetComponent<ItemListElement>().itemImage.enabled = true;
                if (itemsOnDollGameObjects.ContainsKey(info.itemId))
                {
                    Sprite sp = itemsOnDollGameObjects[info.itemId].GetComponent<Image>().sprite;
                    int width1 = (int)sp.rect.height;
                    int height1 = (int)sp.rect.width;
                    item.GetComponent<ItemListElement>().itemImage.sprite = itemsOnDollGameObjects[info.itemId].GetComponent<Image>().sprite;
                    destroy = false;
                    break;
                }
            }
        }
        itemsOnDollGameObjects.Remove(info.itemId);
        currentItemsOnDoll.Remove(info.itemId);
    }

    /// <summary>
    /// Waits one frame so that sibling moves made this frame are in place, then sets each
    /// container's layer id to its sibling index; every doll child must carry an ItemInfo.
    /// </summary>
    public IEnumerator SortItemLayers()
    {
        yield return null;
        for (int i = 0; i < designViewDoll.GetComponent<Transform>().childCount; i++)
        {
            designViewDoll.GetComponent<Transform>().GetChild(i).GetComponent<ItemInfo>().layerId = i;
        }
    }

    /// <summary>
    /// When the pointer enters the trash area, the dragged garment shrinks to half size as a sign
    /// that letting go will delete it; Exit restores full size.
    /// </summary>
    public void Enter(BaseEventData baseEvent)
    {
        readyToDelete = true;
        if (DragHandler.itemBeingDragged != null)
        {
            DragHandler.itemBeingDragged.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
    }

    public void Exit(BaseEventData baseEvent)
    {
        readyToDelete = false;
        if (DragHandler.itemBeingDragged != null)
        {
            DragHandler.itemBeingDragged.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// Runs when the submit button is pressed. With one item or none on the doll, it shows the
    /// not-enough-items pop-up and returns. Otherwise it opens the pop-up with a scale animation,
    /// wires Buy to the submit for the current mission type, and builds one row per locked worn
    /// item. If nothing is locked it closes the pop-up and submits at once; if something is locked
    /// it prices the outfit and enables Buy only when coins, diamonds and level all suffice.
    /// </summary>
    public void ShowPurchasePopUp()
    {
        if (itemsOnDollGameObjects.Count <= 1)
        {
            notEnoughItemsPopUp.SetActive(true);
            return;
        }
        purchasableItemsPopUp.SetActive(true);
        // The Buy and Cancel listeners are removed before adding new ones, because this runs every
        // time submit is pressed.
        purchaseablePopUp_BuyButton.onClick.RemoveAllListeners();
        StartCoroutine(
            Animations.instance.ScaleRectTransform(
                purchasableItemsPopUp.GetComponent<RectTransform>(),
                purchasePopUpCurve,
                new Vector3(0, 0, 0),
                new Vector3(1, 1, 1),
                purchasePopUpSpeed));
        purchaseablePopUp_CancelButton.onClick.RemoveAllListeners();
        purchaseablePopUp_CancelButton.onClick.AddListener(() =>
        {
            purchasableItemsPopUp.SetActive(false);
        });
        if (currentMissionIsChallenge)
        {
            purchaseablePopUp_BuyButton.gameObject.SetActive(true);
            purchaseablePopUp_BuyButton.onClick.AddListener(() =>
            {
                SubmitDollChallenge();
            });
        }
        else
        {
            purchaseablePopUp_BuyButton.gameObject.SetActive(true);
            purchaseablePopUp_BuyButton.onClick.AddListener(() =>
            {
                SubmitDollQuest();
            });
        }

        foreach (GameObject currentGameObject in itemsOnPurchaseList.Values)
        {
            Destroy(currentGameObject);
        }
        itemsOnPurchaseList.Clear();

        bool purchasing = false;
        foreach (GameObject currentGameObject in itemsOnDollGameObjects.Values)
        {

            ItemInfo currentInfo = currentGameObject.GetComponent<ItemInfo>();
            if (currentInfo.locked)
            {
                GameObject newObject = Instantiate(purchasableItemPrefab);
                newObject.GetComponent<Transform>().SetParent(purchasableItemsParent, false);

                ItemInfo newInfo = newObject.GetComponent<ItemInfo>();

                newInfo.softCurrencyText.text = currentInfo.softCurrency.ToString();
                newInfo.hardCurrencyText.text = currentInfo.hardCurrency.ToString();
                newInfo.itemImage.sprite = currentGameObject.GetComponent<Image>().sprite;
                newInfo.softCurrency = currentInfo.softCurrency;
                newInfo.hardCurrency = currentInfo.hardCurrency;
                newInfo.level = currentInfo.level;
                // With both prices non-zero, both currency columns of a row stay visible; only one
                // is hidden when the other price is zero.
                if (currentInfo.softCurrency == 0)
                {
                    newInfo.itemsToPurchaseListObjectSc.SetActive(false);
                }
                else if (currentInfo.hardCurrency == 0)
                {
                    newInfo.itemsToPurchaseListObjectHc.SetActive(false);
                }

                itemsOnPurchaseList.Add(currentInfo.itemId, newObject);
            }
            if (currentInfo.locked)
            {
                purchasing = true;
            }
        }
        if (purchasing)
        {
            CalculateCost();
            // Rows are 70 units tall, so four rows need a content height of 280.
            CalculateContentContainerSize(itemsOnPurchaseList.Count);
            notEnoughText.enabled = true;
            // The shortages are checked in order coin, diamond, level, and only the first one
            // found is reported. A coin shortage alone offers making up the difference with
            // diamonds.
            if (softOverall > GlobalManager.instance.currentSoftCurrency)
            {
                purchaseablePopUp_BuyButton.onClick.RemoveAllListeners();
                notEnoughText.text = "You don't have enough money to buy these items!";
                purchaseablePopUp_BuyButton.gameObject.SetActive(false);
                buyWithDiamondsObject.SetActive(true);
                buyWithDiamondsButton.onClick.RemoveAllListeners();
                buyWithDiamondsButton.onClick.AddListener(() =>
                {
                    BuyWithDiamondsAction();
                });
                CalculateDiamondCost();
            }
            else if (hardOverall > GlobalManager.instance.currentHardCurrency)
            {
                purchaseablePopUp_BuyButton.onClick.RemoveAllListeners();
                notEnoughText.text = "You don't have enough diamonds to buy these items!";
                purchaseablePopUp_BuyButton.gameObject.SetActive(false);
            }
            else if (highestLevelInShoppingList > GlobalManager.instance.userLevel)
            {
                purchaseablePopUp_BuyButton.onClick.RemoveAllListeners();
                notEnoughText.text = "Your level is not high enough to buy these items!";
                purchaseablePopUp_BuyButton.gameObject.SetActive(false);
            }
            else
            {
                notEnoughText.enabled = false;
                buyWithDiamondsObject.SetActive(false);
                purchaseablePopUp_BuyButton.gameObject.SetActive(true);
            }
        }
        else
        {
            // Nothing needs buying, so the pop-up is skipped and the design is submitted right
            // away.
            purchasableItemsPopUp.SetActive(false);
            if (currentMissionIsChallenge)
            {
                SubmitDollChallenge();
            }
            else
            {
                SubmitDollQuest();
            }
        }
    }

    /// <summary>
    /// Diamonds to spend to cover the coin shortage; set by CalculateDiamondCost.
    /// </summary>
    public int buyWithDiamondsAmount;

    /// <summary>
    /// Coins that buyWithDiamondsAmount diamonds yield at 55 coins each, passed on to the
    /// diamond-paying submit overloads.
    /// </summary>
    public int getScInSubmit;

    /// <summary>
    /// Converts the coin shortage into diamonds at 55 coins each, rounding up. For example, a
    /// 300-coin outfit with 80 coins in the player's account gives 220 / 55 = 4 diamonds and 220
    /// coins, while a 230-coin outfit gives 150 / 55 ≈ 2.73, rounded up to 3 diamonds yielding 165
    /// coins.
    /// </summary>
    public void CalculateDiamondCost()
    {
        int missingSoftCurr = 0;
        foreach (var currentlyPurchasing in itemsOnDollGameObjects.Values)
        {
            var purchaseInfo = currentlyPurchasing.GetComponent<ItemInfo>();
            missingSoftCurr += purchaseInfo.softCurrency;
        }
        float diamondsToCalculate = (missingSoftCurr - GlobalManager.instance.userAuth.sc) / 55.0f;
        buyWithDiamondsAmount = Mathf.CeilToInt(diamondsToCalculate);
        diamondsBuyAmountText.text = buyWithDiamondsAmount.ToString();
        getScInSubmit = buyWithDiamondsAmount * 55;
    }

    /// <summary>
    /// Shows the not-enough-diamonds pop-up when the player's diamonds are short of the amount
    /// found by CalculateDiamondCost; otherwise it submits through the overload that spends
    /// diamonds for coins.
    /// </summary>
    public void BuyWithDiamondsAction()
    {
        if (buyWithDiamondsAmount > GlobalManager.instance.userAuth.hc)
        {
            notEnoughDiamondsPopUp.SetActive(true);

        }
        else
        {
            if (currentMissionIsChallenge)
            {
                SubmitDollChallenge(buyWithDiamondsAmount, getScInSubmit);
            }
            else
            {
                SubmitDollQuest(buyWithDiamondsAmount, getScInSubmit);
            }
        }
    }

    /// <summary>
    /// Sums coins, diamonds and the highest level over every worn item, writes the totals and hides
    /// one currency column when only the other is used. When both totals are zero, both columns
    /// stay visible and show 0.
    /// </summary>
    public void CalculateCost()
    {
        softOverall = 0;
        hardOverall = 0;
        highestLevelInShoppingList = 0;
        purchasePopUpScImage.enabled = true;
        purchaseablePopUpSoftCurrOverall.enabled = true;
        purchasePopUpHcImage.enabled = true;
        purchaseablePopUpHardCurrOverall.enabled = true;

        purchaseablePopUpSoftCurrOverall.text = string.Empty;
        purchaseablePopUpHardCurrOverall.text = string.Empty;

        foreach (var currentlyPurchasing in itemsOnDollGameObjects.Values)
        {
            var purchaseInfo = currentlyPurchasing.GetComponent<ItemInfo>();
            softOverall += purchaseInfo.softCurrency;
            hardOverall += purchaseInfo.hardCurrency;
            if (purchaseInfo.level > highestLevelInShoppingList)
            {
                highestLevelInShoppingList = purchaseInfo.level;
            }
        }
        purchaseablePopUpSoftCurrOverall.text = softOverall.ToString();
        purchaseablePopUpHardCurrOverall.text = hardOverall.ToString();
        if (softOverall == 0 && hardOverall > 0)
        {
            purchasePopUpScImage.enabled = false;
            purchaseablePopUpSoftCurrOverall.enabled = false;
        }
        else if (hardOverall == 0 && softOverall > 0)
        {
            purchasePopUpHcImage.enabled = false;
            purchaseablePopUpHardCurrOverall.enabled = false;
        }
    }

    /// <summary>
    /// Sets the pop-up's content height to the number of rows times 70 so the scroll view can reach
    /// every row; the width is left as it is.
    /// </summary>
    private void CalculateContentContainerSize(int numberOfElements)
    {
        int heightOfPrefab = 70;
        int posToGo = numberOfElements * heightOfPrefab;
        Vector2 contentSize = itemsOnPurchaseListScrollRect.content.sizeDelta;
        contentSize.y = posToGo;
        itemsOnPurchaseListScrollRect.content.sizeDelta = contentSize;
    }
    
    /// <summary>
    /// Frees the doll image's texture asset and unloads assets nothing references any more.
    /// </summary>
    private void ClearDesignView()
    {
        DestroyImmediate(designViewDoll.mainTexture, true);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Posts the finished challenge design. Every worn container becomes a PostItemInfo, and its
    /// prices are summed for the reward view. The design is posted with a new GUID and the
    /// challenge doll's height, the reward view is opened, and the listeners and doll textures are
    /// cleared. The dictionaries themselves are emptied only by the next ResetDesignView.
    /// </summary>
    public void SubmitDollChallenge()
    {
        designViewDoll.enabled = false;
        ClearDesignView();
        purchasableItemsPopUp.SetActive(false);
        List<PostItemInfo> dollItems = new List<PostItemInfo>();
        int softCurr = 0;
        int hardCurr = 0;
        foreach (GameObject itm in itemsOnDollGameObjects.Values)
        {
            ItemInfo info = itm.GetComponent<ItemInfo>();
            PostItemInfo itemToPost = new PostItemInfo(info);
            dollItems.Add(itemToPost);
            softCurr += info.softCurrency;
            hardCurr += info.hardCurrency;
        }
        ScreenManager.instance.googleAnalytics.LogEvent("ChallengeDesignItemsBought",dollItems.Count.ToString(),"clothesBought");
        DollDesignChallenge doll = new DollDesignChallenge(
            dollItems,
            GlobalManager.instance.currentlyOnGoingChallengeInfo.doll.doll_id,
            GlobalManager.instance.currentlyOnGoingChallengeInfo.challenge_id,
            Integration.instance.usercid,
            System.Guid.NewGuid(),
            GlobalManager.instance.currentlyOnGoingChallengeInfo.doll.height);

        // This overload sends no diamond exchange; the price sums go to the reward view unchanged.
        Integration.instance.PostDollDesign(doll);
        StartCoroutine(RewardView.instance.InitializeRewardView(
            currentChallengeInfo,
            currentChallengeBackground,
            designViewDoll.sprite,
            softCurr,
            hardCurr));
        purchaseablePopUp_BuyButton.onClick.RemoveAllListeners();
        submitButton.onClick.RemoveAllListeners();
        DeleteItemsOnDoll();
        ScreenManager.instance.googleAnalytics.LogEvent("Submitted", "SubmittedChallenge", "Challenge Submitted");
        ScreenManager.instance.googleAnalytics.DispatchHits();
        HelperManager.instance.designGarmentPopUp.SetActive(false);
    }

    /// <summary>
    /// Same as the no-argument version, except that diamonds are exchanged for coins. The reward
    /// view gets the coin total minus the coins received and the diamond total plus the diamonds
    /// spent: with 300 coins, 0 diamonds, useHc 4 and getSc 220, it shows 80 coins and 4 diamonds.
    /// </summary>
    public void SubmitDollChallenge(int useHc, int getSc)
    {
        designViewDoll.enabled = false;
        ClearDesignView();
        purchasableItemsPopUp.SetActive(false);
        List<PostItemInfo> dollItems = new List<PostItemInfo>();
        int softCurr = 0;
        int hardCurr = 0;
        foreach (GameObject itm in itemsOnDollGameObjects.Values)
        {
            ItemInfo info = itm.GetComponent<ItemInfo>();
            PostItemInfo itemToPost = new PostItemInfo(info);
            dollItems.Add(itemToPost);
            softCurr += info.softCurrency;
            hardCurr += info.hardCurrency;
        }
        ScreenManager.instance.googleAnalytics.LogEvent("ChallengeDesignItemsBought", dollItems.Count.ToString(), "clothesBought");
        DollDesignChallenge doll = new DollDesignChallenge(
            dollItems,
            GlobalManager.instance.currentlyOnGoingChallengeInfo.doll.doll_id,
            GlobalManager.instance.currentlyOnGoingChallengeInfo.challenge_id,
            Integration.instance.usercid,
            System.Guid.NewGuid(),
            GlobalManager.instance.currentlyOnGoingChallengeInfo.doll.height);

        Integration.instance.PostDollDesign(doll, useHc, getSc);
        StartCoroutine(RewardView.instance.InitializeRewardView(
            currentChallengeInfo,
            currentChallengeBackground,
            designViewDoll.sprite,
            softCurr - getSc,
            hardCurr + useHc));
        purchaseablePopUp_BuyButton.onClick.RemoveAllListeners();
        submitButton.onClick.RemoveAllListeners();
        DeleteItemsOnDoll();
        ScreenManager.instance.googleAnalytics.LogEvent("Submitted", "SubmittedChallenge", "Challenge Submitted");
        ScreenManager.instance.googleAnalytics.DispatchHits();
        HelperManager.instance.designGarmentPopUp.SetActive(false);
    }

    /// <summary>
    /// Quest counterpart of SubmitDollChallenge. The doll id comes from Integration's user doll,
    /// and a fixed height of 800 is sent in place of a challenge doll's height. The Value access on
    /// the nullable id throws when that id is null.
    /// </summary>
    public void SubmitDollQuest()
    {
        designViewDoll.enabled = false;
        ClearDesignView();
        purchasableItemsPopUp.SetActive(false);
        List<PostItemInfo> dollItems = new List<PostItemInfo>();
        int softCurr = 0;
        int hardCurr = 0;
        foreach (GameObject itm in itemsOnDollGameObjects.Values)
        {
            ItemInfo info = itm.GetComponent<ItemInfo>();
            PostItemInfo itemToPost = new PostItemInfo(info);
            dollItems.Add(itemToPost);
            softCurr += info.softCurrency;
            hardCurr += info.hardCurrency;
        }
        ScreenManager.instance.googleAnalytics.LogEvent("QuestDesignItemsBought", dollItems.Count.ToString(), "clothesBought");

        DollDesignQuest doll = new DollDesignQuest(
            dollItems,
            Integration.instance.userDoll.doll_id.Value,
            GlobalManager.instance.currentlyOnGoingQuestInfo.quest_id,
            Integration.instance.usercid,
            System.Guid.NewGuid(),
            800);
        Integration.instance.PostDollDesign(doll);
        StartCoroutine(RewardView.instance.InitializeRewardView(
            currentQuestInfo,
            currentChallengeBackground,
            designViewDoll.sprite,
            softCurr,
            hardCurr));
        purchaseablePopUp_BuyButton.onClick.RemoveAllListeners();
        submitButton.onClick.RemoveAllListeners();
        DeleteItemsOnDoll();
        ScreenManager.instance.googleAnalytics.LogEvent("Submitted", "SubmittedQuest", "Quest Submitted");
        ScreenManager.instance.googleAnalytics.DispatchHits();
        HelperManager.instance.designGarmentPopUp.SetActive(false);
    }

    /// <summary>
    /// Quest submission with the diamond exchange; it adjusts the reward totals in the same way as
    /// the challenge overload with useHc and getSc.
    /// </summary>
    public void SubmitDollQuest(int useHc, int getSc)
    {
        designViewDoll.enabled = false;
        ClearDesignView();
        purchasableItemsPopUp.SetActive(false);
        List<PostItemInfo> dollItems = new List<PostItemInfo>();
        int softCurr = 0;
        int hardCurr = 0;
        foreach (GameObject itm in itemsOnDollGameObjects.Values)
        {
            ItemInfo info = itm.GetComponent<ItemInfo>();
            PostItemInfo itemToPost = new PostItemInfo(info);
            dollItems.Add(itemToPost);
            softCurr += info.softCurrency;
            hardCurr += info.hardCurrency;
        }
        ScreenManager.instance.googleAnalytics.LogEvent("QuestDesignItemsBought", dollItems.Count.ToString(), "clothesBought");
        if (GlobalManager.instance.userAuth.doll != null)
        {
            print("no auth doll");
        }

        DollDesignQuest doll = new DollDesignQuest(
            dollItems,
            Integration.instance.userDoll.doll_id.Value,
            GlobalManager.instance.currentlyOnGoingQuestInfo.quest_id,
            Integration.instance.usercid,
            System.Guid.NewGuid(),
            800);
        Integration.instance.PostDollDesign(doll, useHc, getSc);
        StartCoroutine(RewardView.instance.InitializeRewardView(
            currentQuestInfo,
            currentChallengeBackground,
            designViewDoll.sprite,
            softCurr - getSc,
            hardCurr + useHc));
        purchaseablePopUp_BuyButton.onClick.RemoveAllListeners();
        submitButton.onClick.RemoveAllListeners();
        DeleteItemsOnDoll();
        ScreenManager.instance.googleAnalytics.LogEvent("Submitted", "SubmittedQuest", "Quest Submitted");
        ScreenManager.instance.googleAnalytics.DispatchHits();
        HelperManager.instance.designGarmentPopUp.SetActive(false);
    }

    /// <summary>
    /// Frees the texture of every doll container that still shows a sprite and then clears the
    /// sprite; it does not touch the dictionaries or ItemInfo data.
    /// </summary>
    public void DeleteItemsOnDoll()
    {
        for (int i = 0; i < designViewDoll.transform.childCount; i++)
        {
            Transform child = designViewDoll.transform.GetChild(i);
            if (child.GetComponent<Image>().sprite != null)
            {
                DestroyImmediate(child.GetComponent<Image>().mainTexture, true);
                child.GetComponent<Image>().sprite = null;
            }
        }
    }

    /// <summary>
    /// Fills the info pop-up with the description and rewards of whichever mission type is current,
    /// read from GlobalManager's stored challenge or quest.
    /// </summary>
    public void ShowChallengeInfo()
    {
        infoPopUp.SetActive(true);
        if (currentMissionIsChallenge)
        {
            infoDescriptionText.text = GlobalManager.instance.currentlyOnGoingChallengeInfo.description;
            infoScText.text = GlobalManager.instance.currentlyOnGoingChallengeInfo.rewards.sc.ToString();
            infoHcText.text = GlobalManager.instance.currentlyOnGoingChallengeInfo.rewards.hc.ToString();
            infoXpText.text = GlobalManager.instance.currentlyOnGoingChallengeInfo.rewards.exp.ToString();
        }
        else if (!currentMissionIsChallenge)
        {
            infoDescriptionText.text = GlobalManager.instance.currentlyOnGoingQuestInfo.description;
            infoScText.text = GlobalManager.instance.currentlyOnGoingQuestInfo.rewards.sc.ToString();
            infoHcText.text = GlobalManager.instance.currentlyOnGoingQuestInfo.rewards.hc.ToString();
            infoXpText.text = GlobalManager.instance.currentlyOnGoingQuestInfo.rewards.exp.ToString();
        }
    }

    public void Test(BaseEventData baseEvent)
    {
        Debug.Log("Lol");
    }

    /// <summary>
    /// Lets callers without StartCoroutine access, or UI events, start the two-message tutorial
    /// fade.
    /// </summary>
    public void FadeTutorialPopUpWrapper()
    {
        StartCoroutine(FadeInTutorialPopUp());
    }

    /// <summary>
    /// Set by InitializeDesign; chooses between the challenge and quest paths for Buy, submit and
    /// the info pop-up.
    /// </summary>
    public bool currentMissionIsChallenge;

    public bool firstPlaythroughInDesign;

    /// <summary>
    /// Set after the first placement on a first playthrough, so the drag hint is hidden and the
    /// tutorial fade starts only once for this component.
    /// </summary>
    public bool firstItemOn;

    public GameObject boostPopUp;

    /// <summary>
    /// Waits 1 s, fades the drag hint in, holds it 3 s and fades it out; after another 3 s it swaps
    /// in the second message and runs the same fade in, hold and fade out. Each fade adds or
    /// removes 0.05 alpha every 0.02 s or more, so a fade takes about 20 steps (at least 0.4 s) and
    /// the whole sequence lasts roughly 11.6 s or more.
    /// </summary>
    public IEnumerator FadeInTutorialPopUp()
    {
        yield return new WaitForSeconds(1);
        HelperManager.instance.designDragGarmentPopUp.SetActive(true);
        Text text = HelperManager.instance.designDragGarmentPopUp.transform.GetChild(0).GetComponent<Text>();
        Image image = HelperManager.instance.designDragGarmentPopUp.GetComponent<Image>();
        text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
        image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        float alphaToAdd = 0.05f;
        float alpha = 0;
        WaitForSeconds wait = new WaitForSeconds(0.02f);
        while (true)
        {
            alpha += alphaToAdd;
            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
            yield return wait;
            if (alpha >= 1)
            {
                break;
            }
        }
        yield return new WaitForSeconds(3);
        alpha = 1;
        while (true)
        {
            alpha -= alphaToAdd;
            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
            yield return wait;
            if (alpha <= 0)
            {
                break;
            }
        }
        yield return new WaitForSeconds(3);
        alpha = 0;
        text.text = "Press Continue when you have chosen the design you want";
        while (true)
        {
            alpha += alphaToAdd;
            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
            yield return wait;
            if (alpha >= 1)
            {
                break;
            }
        }
        yield return new WaitForSeconds(3);
        alpha = 1;
        while (true)
        {
            alpha -= alphaToAdd;
            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
            yield return wait;
            if (alpha <= 0)
            {
                break;
            }
        }
        HelperManager.instance.designDragGarmentPopUp.SetActive(false);
    }

    /// <summary>
    /// Single-message version: after a 1 s wait it shows the given text, fades it in, holds 3 s,
    /// fades it out and hides the pop-up.
    /// </summary>
    public IEnumerator FadeInTutorialPopUp(string textToShow)
    {
        yield return new WaitForSeconds(1);
        HelperManager.instance.designDragGarmentPopUp.SetActive(true);
        Text text = HelperManager.instance.designDragGarmentPopUp.transform.GetChild(0).GetComponent<Text>();
        text.text = textToShow;
        Image image = HelperManager.instance.designDragGarmentPopUp.GetComponent<Image>();
        text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
        image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        float alphaToAdd = 0.05f;
        float alpha = 0;
        WaitForSeconds wait = new WaitForSeconds(0.02f);
        while (true)
        {
            alpha += alphaToAdd;
            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
            yield return wait;
            if (alpha >= 1)
            {
                break;
            }
        }
        yield return new WaitForSeconds(3);
        alpha = 1;
        while (true)
        {
            alpha -= alphaToAdd;
            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
            yield return wait;
            if (alpha <= 0)
            {
                break;
            }
        }
        HelperManager.instance.designDragGarmentPopUp.SetActive(false);
    }

    #region OpenShops

    /// <summary>
    /// shopsInitiated is set after the first OpenShops call, which builds the rows; later calls
    /// only unlock rows the player has since reached.
    /// </summary>
    public bool shopsInitiated;

    private bool shopsOpen;

    public GameObject shopInDesignViewList_Prefab;

    public Transform shopListParent;

    /// <summary>
    /// Shows the shop list. The first call sorts the player's collections by level in place, puts
    /// the wardrobe row first with collection id 0, and creates one row per collection, locked with
    /// a "Lv n" label when its level is above the player's (a level-5 shop for a level-4 player
    /// stays locked). Later calls only unlock rows whose level the player has now reached. Every
    /// call re-enables and rearranges the buttons.
    /// </summary>
    public void OpenShops()
    {
        if (shopsInitiated)
        {
            for (int i = 0; i < shopListParent.childCount; i++)
            {
                var lockedShop = shopListParent.GetChild(i).GetComponent<ShopInListInfo>();
                // Only rows whose lock is still visible are checked, so unlocked rows are left
                // alone.
                if (lockedShop.lockImage.activeSelf && GlobalManager.instance.userAuth.level >= lockedShop.level)
                {
                    lockedShop.shopImage.color = Color.white;
                    lockedShop.lockImage.gameObject.SetActive(false);
                    lockedShop.goToShopButton.enabled = true;
                    lockedShop.lockText.enabled = false;
                }
            }
        }
        else
        {
            // This sort also changes Integration's list order, which OpenLatestShop relies on when
            // it falls back to the last collection.
            Integration.instance.userCollections.Sort((Collection a, Collection b) =>
            {
                return a.level.CompareTo(b.level);
            });
            int namesToProcess = Integration.instance.userCollections.Count;

            ShopInListInfo wardrobeInfo = userWardrobe.GetComponent<ShopInListInfo>();
            wardrobeInfo.shopImage.sprite = myWardrobeSprite;
            userWardrobe.gameObject.name = "UserWardrobe";
            currentSelectedShop = userWardrobe;
            wardrobeInfo.color = userWDColor;
            wardrobeInfo.goToShopButton.onClick.RemoveAllListeners();
            wardrobeInfo.goToShopButton.onClick.AddListener(() =>
            {
                ShowShopItems(0, userWardrobe, wardrobeInfo.color);
            });
            userWardrobeButtonObject = userWardrobe;
            userWardrobe.transform.SetAsFirstSibling();
            userWardrobe.SetActive(true);

            if (!orderListInstantiated)
            {
                shopButtonObjects.Add(userWardrobe);
            }
            // Rows are numbered from 1 because row 0 is the wardrobe, so row i shows collection i
            // − 1.
            for (int i = 1; i < namesToProcess + 1; i++)
            {
                GameObject go = Instantiate(shopInDesignViewList_Prefab, shopListParent);
                var info = go.GetComponent<ShopInListInfo>();
                info.level = Integration.instance.userCollections[i - 1].level;
                StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(Integration.instance.userCollections[i - 1].url_logo, info.shopImage));
                if (Integration.instance.userCollections[i - 1].level > GlobalManager.instance.userAuth.level)
                {
                    info.shopImage.color = lockedColor;
                    info.goToShopButton.enabled = false;
                    info.lockImage.gameObject.SetActive(true);
                    info.lockText.gameObject.SetActive(true);
                    info.lockText.text = string.Format("Lv {0}", Integration.instance.userCollections[i - 1].level);
                }
                else
                {
                    info.shopImage.color = Color.white;
                    info.lockImage.gameObject.SetActive(false);
                    info.goToShopButton.enabled = true;
                }
                info.collectionID = Integration.instance.userCollections[i - 1].collectionId;
                info.color = Integration.instance.userCollections[i - 1].color;
                info.goToShopButton.onClick.RemoveAllListeners();
                // info is declared inside the loop, so each row's handler uses its own collection
                // id and color.
                info.goToShopButton.onClick.AddListener(() =>
                {
                    ShowShopItems(info.collectionID, info.gameObject, info.color);
                });
                if (!orderListInstantiated)
                {
                    shopButtonObjects.Add(go);
                }
            }
            orderListInstantiated = true;
            shopsInitiated = true;
            shopsOpen = true;
        }

        ActivateShopButtons();
    }

    public void ShowCollections()
    {
        itemsWindow.SetActive(false);
        collectionsWindow.SetActive(true);
    }

    #region GetItemsByShopFromInspector

    /// <summary>
    /// 0 means the wardrobe, -1 means nothing opened since the last reset, and any other value is
    /// the open shop's id.
    /// </summary>
    private int currentCollectionId;

    /// <summary>
    /// Switches to the layer window and fills it from the doll. Each container that shows a sprite,
    /// in sibling order, is paired with the next row, which gets its sprite, its doll counterpart
    /// and a remove handler, so the rows list the garments from back to front. The layer window
    /// needs at least as many rows as there can be filled containers.
    /// </summary>
    public void ShowRemoveLayeringWindow()
    {
        itemsContainer.SetActive(false);
        collectionsWindow.SetActive(false);
        removeLayerWindow.SetActive(true);
        removeLayeringButton.SetActive(false);
        backFromRemoveLayeringButton.SetActive(true);
        categoriesObject.SetActive(false);
        collectionsButtonObject.SetActive(false);
        sortByPriceButtonObject.SetActive(false);

        int index = -1;
        Transform dollTransform = designViewDoll.GetComponent<Transform>();
        for (int i = 0; i < dollTransform.childCount; i++)
        {
            Transform child = dollTransform.GetChild(i);
            Sprite childSprite = child.GetComponent<Image>().sprite;
            if (childSprite != null)
            {
                index++;
                Transform layeringWindow = removeLayerItemsParent.GetChild(index);
                layeringWindow.gameObject.SetActive(true);
                var layerWindowItemElement = layeringWindow.GetComponent<ItemListElement>();
                layerWindowItemElement.itemImage.sprite = childSprite;
                layerWindowItemElement.equivalentItemOnDoll = dollTransform.GetChild(i).gameObject.transform;
                layeringWindow.SetSiblingIndex(index);

                ItemInfo info = dollTransform.GetChild(i).GetComponent<ItemInfo>();
                layerWindowItemElement.removeButton.onClick.RemoveAllListeners();
                layerWindowItemElement.removeButton.onClick.AddListener(() =>
                {
                    RemoveItemThroughRemoveLayeringWindow(info, layerWindowItemElement.gameObject);
                });
            }
        }
    }

    public void HideRemoveLayeringWindowAndShowItems()
    {
        removeLayeringButton.SetActive(true);
        backFromRemoveLayeringButton.SetActive(false);
        categoriesObject.SetActive(true);
        sortByPriceButtonObject.SetActive(true);
        itemsContainer.SetActive(true);
        collectionsWindow.SetActive(false);
        removeLayerWindow.SetActive(false);
        collectionsButtonObject.SetActive(true);
    }

    /// <summary>
    /// Applies the order of the rows after dragging to the doll: the active rows, in order, set
    /// their doll counterparts' sibling indexes 0, 1, 2 and so on. For example, active rows [shoes,
    /// dress] put the dress after the shoes, so it draws on top. Layer ids are renumbered on the
    /// next frame.
    /// </summary>
    public void ReorderLayersByLayerWindow()
    {
        Transform dollTransform = designViewDoll.GetComponent<Transform>();
        int index = -1;
        for (int i = 0; i < removeLayerItemsParent.childCount; i++)
        {
            Transform child = removeLayerItemsParent.GetChild(i);
            if (child.gameObject.activeSelf && child.GetComponent<ItemListElement>() != null)
            {
                index++;
                child.GetComponent<ItemListElement>().equivalentItemOnDoll.SetSiblingIndex(index);
            }
        }
        StartCoroutine(SortItemLayers());
    }

    /// <summary>
    /// Removes a garment from the layer window. If its list element is visible, the doll's sprite
    /// goes back to that thumbnail and the doll image is hidden and cleared; otherwise only the
    /// doll image is cleared and hidden. Both dictionaries drop the id and the row is hidden. The
    /// container keeps its itemId, so a later placement in that slot runs DeleteItem on the old id,
    /// which tolerates missing keys.
    /// </summary>
    public void RemoveItemThroughRemoveLayeringWindow(ItemInfo info, GameObject itemInRemoveLayerWindow)
    {
        bool destroy = true;
        foreach (GameObject item in itemsInItemsList)
        {
            if (item != null)
            {
                var itemScript = item.GetComponent<ItemListElement>();
                if (itemScript != null && itemScript.itemInfo.item_id == info.itemId)
                {
                    itemScript.itemImage.enabled = true;
                    // The indexer throws if the id is no longer in itemsOnDollGameObjects.
                    Sprite sp = itemsOnDollGameObjects[info.itemId].GetComponent<Image>().sprite;
                    int width1 = (int)sp.rect.height;
                    int height1 = (int)sp.rect.width;
                    itemsOnDollGameObjects[info.itemId].GetComponent<Image>().enabled = false;
                    itemScript.itemImage.sprite = itemsOnDollGameObjects[info.itemId].GetComponent<Image>().sprite;
                    itemScript.itemImage.enabled = true;
                    destroy = false;
                    itemsOnDollGameObjects[info.itemId].GetComponent<Image>().sprite = null;
                    break;
                }
            }
        }
        if (destroy)
        {
            itemInRemoveLayerWindow.GetComponent<ItemListElement>().equivalentItemOnDoll.GetComponent<Image>().sprite = null;
            itemInRemoveLayerWindow.GetComponent<ItemListElement>().equivalentItemOnDoll.GetComponent<Image>().enabled = false;
            print("destroy");
        }
        itemsOnDollGameObjects.Remove(info.itemId);
        currentItemsOnDoll.Remove(info.itemId);
        itemInRemoveLayerWindow.SetActive(false);
    }

    #endregion GetItemsByShopFromInspector

    /// <summary>
    /// Keeps the wardrobe row at the top, then rebuilds the vertical layout a frame later.
    /// </summary>
    public void ArrangeButtons()
    {
        userWardrobe.transform.SetAsFirstSibling();
        StartCoroutine(Index());
    }

    /// <summary>
    /// Waits one frame so the sibling and activation changes are in place before the layout group
    /// is asked to lay out again.
    /// </summary>
    public IEnumerator Index()
    {
        yield return null;
        shopsParent.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
        shopsParent.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();
    }

    #endregion OpenShops

    /// <summary>
    /// Defaults to Shirts, the first enum value, so until a filter is chosen, opening a shop shows
    /// its shirts. ResetDesignView does not change it.
    /// </summary>
    private ItemCategories currentCategory;

    /// <summary>
    /// Opens the shop whose level equals the player's level; if several match, each is opened in
    /// turn and the last one in the list is left showing. When none matches, it opens the last
    /// collection, which is the highest level after OpenShops has sorted them. An empty collection
    /// list throws on the fallback index.
    /// </summary>
    public void OpenLatestShop()
    {
        bool latestFound = false;
        foreach (Collection c in Integration.instance.userCollections)
        {
            if (c.level == GlobalManager.instance.userAuth.level)
            {
                latestFound = true;
                ShowShopItems(c.collectionId, ItemCategories.All, c.color);
                StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(c.url_logo, currentShopLogo));
            }
        }
        if (!latestFound)
        {
            ShowShopItems(Integration.instance.userCollections[Integration.instance.userCollections.Count - 1].collectionId, ItemCategories.All, Integration.instance.userCollections[Integration.instance.userCollections.Count - 1].color);
        }
    }

    private GameObject currentSelectedShop;

    private GameObject userWardrobeButtonObject;

    /// <summary>
    /// Opens a shop from its row. Pressing the open shop again just swaps to the items window
    /// without reloading, except for the wardrobe (id 0), which always reloads. Otherwise it
    /// records the collection, sets wardrobe mode, reruns the last filter, tints the list and
    /// button with the shop color at 0.7 alpha, and shows the shop logo except for the wardrobe.
    /// </summary>
    public void ShowShopItems(int collectionId, GameObject sender, string color)
    {
        if (GlobalManager.instance.firstPlayThrough)
        {
            if (HelperManager.instance.designViewHand1.activeSelf)
            {
                HelperManager.instance.designViewHand1.SetActive(false);
            }
            firstTutorialText.text = "Choose the clothing items you want from different categories";
        }

        if (currentCollectionId == collectionId && collectionId != 0)
        {
            collectionsWindow.SetActive(false);
            itemsWindow.SetActive(true);
            return;
        }
        collectionsWindow.SetActive(false);
        itemsContainer.SetActive(true);
        itemsWindow.SetActive(true);
        if (collectionId == 0)
        {
            userWardrobeInList = true;
        }
        else
        {
            userWardrobeInList = false;
        }
        removeLayeringButton.SetActive(true);
        currentCollection = Integration.instance.GetShopItems(collectionId);
        currentCollectionId = collectionId;

        // Only the listed categories refill the list; UserWardrobe, or any other value, leaves the
        // previous contents in place.
        switch (currentCategory)
        {
            case ItemCategories.Shirts:
                GetShirtsInCollection();
                break;
            case ItemCategories.Pants:
                GetPantsInCollection();
                break;
            case ItemCategories.Skirts:
                GetSkirtsInCollection();
                break;
            case ItemCategories.Dresses:
                GetDressesInCollection();
                break;
            case ItemCategories.Jackets:
                GetJacketsInCollection();
                break;
            case ItemCategories.Shoes:
                GetShoesInCollection();
                break;
            case ItemCategories.Accessories:
                GetAccessoriesInCollection();
                break;
            case ItemCategories.All:
                GetAllItemsInCollection();
                break;
        }

        Color currentColor;
        ColorUtility.TryParseHtmlString(color, out currentColor);
        currentColor.a = 0.7f;
        itemsRectTransform.GetComponent<Image>().color = currentColor;
        showCollectionsButton.GetComponent<Image>().color = currentColor;
        shopsOpen = false;
        if (currentCollectionId == 0)
        {
            currentShopLogo.enabled = false;
            return;
        }
        foreach (Collection c in Integration.instance.userCollections)
        {
            if (c.collectionId == currentCollectionId)
            {
                StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(c.url_logo, currentShopLogo));
            }
        }
    }

    /// <summary>
    /// Lighter version used by OpenLatestShop: it loads the collection and applies the given filter
    /// and tint, but does not switch windows, set wardrobe mode, take the early return or load the
    /// logo.
    /// </summary>
    public void ShowShopItems(int collectionId, ItemCategories categoryToSet, string color)
    {
        currentCollection = Integration.instance.GetShopItems(collectionId);
        currentCollectionId = collectionId;

        switch (categoryToSet)
        {
            case ItemCategories.Shirts:
                GetShirtsInCollection();
                break;
            case ItemCategories.Pants:
                GetPantsInCollection();
                break;
            case ItemCategories.Skirts:
                GetSkirtsInCollection();
                break;
            case ItemCategories.Dresses:
                GetDressesInCollection();
                break;
            case ItemCategories.Jackets:
                GetJacketsInCollection();
                break;
            case ItemCategories.Shoes:
                GetShoesInCollection();
                break;
            case ItemCategories.Accessories:
                GetAccessoriesInCollection();
                break;
            case ItemCategories.All:
                GetAllItemsInCollection();
                break;
        }

        Color currentColor;
        ColorUtility.TryParseHtmlString(color, out currentColor);
        currentColor.a = 0.7f;
        itemsRectTransform.GetComponent<Image>().color = currentColor;
        itemsContainer.SetActive(true);
    }

    /// <summary>
    /// Shows only the given shop row among the children of shopsParent and moves it to the top.
    /// </summary>
    public void DisableOtherShopButtons(GameObject activeShop)
    {
        for (int i = 0; i < shopsParent.childCount; i++)
        {
            if (shopsParent.GetChild(i).gameObject.Equals(activeShop))
            {
                shopsParent.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                shopsParent.GetChild(i).gameObject.SetActive(false);
            }
        }
        activeShop.transform.SetAsFirstSibling();
    }

    public GameObject shopButtonPrefab;

    public Transform shopsParent;

    private List<GameObject> shopButtonObjects = new List<GameObject>();

    public RectTransform buttonsPos;

    /// <summary>
    /// Shows every shop row again and puts the wardrobe back on top.
    /// </summary>
    public void ActivateShopButtons()
    {
        for (int i = 0; i < shopsParent.childCount; i++)
        {
            shopsParent.GetChild(i).gameObject.SetActive(true);
        }
        ArrangeButtons();
    }

    public Sprite myWardrobeSprite;

    private List<Item> currentCollection;

    public Image currentShopLogo;

    /// <summary>
    /// HTML color string for the wardrobe row; ShowShopItems parses it for the tint.
    /// </summary>
    private string userWDColor = "#E4ABCB";



    /// <summary>
    /// Unlike the other filters, this fetches the collection again from Integration instead of
    /// using currentCollection, and it does not empty the previous list first. Nothing happens
    /// until a collection has been opened.
    /// </summary>
    public void GetAllItemsInCollection()
    {
        if (currentCollection == null)
        {
            return;
        }

        List<Item> items = Integration.instance.GetShopItems(currentCollectionId);
        itemsInViewData = items;
        SortList(items);
        ItemList.instance.SetItems(items);
        StartCoroutine(ShowItems());
        currentCategory = ItemCategories.All;
        SetFilterColor(allImage);
    }

    /// <summary>
    /// Each collection filter follows the same pattern: it returns when no collection is open,
    /// filters currentCollection, empties the old list object and replaces it, sorts, shows the
    /// list, remembers the category for the next shop switch, and highlights the filter icon.
    /// </summary>
    public void GetShirtsInCollection()
    {
        if (currentCollection == null)
        {
            return;
        }
        List<Item> items = Integration.instance.GetShirts(currentCollection);
        loadingItems = true;
        StartCoroutine(ShowItems());
        itemsInViewData.Clear();
        itemsInViewData = items;
        SortList(items);
        ItemList.instance.SetItems(items);
        currentCategory = ItemCategories.Shirts;
        SetFilterColor(shirtImage);
    }

    /// <summary>
    /// Same pattern as GetShirtsInCollection for pants, shorts and swimsuits in the open
    /// collection.
    /// </summary>
    public void GetPantsInCollection()
    {
        if (currentCollection == null)
        {
            return;
        }
        List<Item> items = Integration.instance.GetPantsShortsAndSwimsuits(currentCollection);
        loadingItems = true;
        StartCoroutine(ShowItems());
        itemsInViewData.Clear();
        itemsInViewData = items;
        SortList(items);
        ItemList.instance.SetItems(items);
        currentCategory = ItemCategories.Pants;
        SetFilterColor(pantsImage);
    }

    /// <summary>
    /// Same pattern as GetShirtsInCollection for skirts in the open collection.
    /// </summary>
    public void GetSkirtsInCollection()
    {
        if (currentCollection == null)
        {
            return;
        }
        List<Item> items = Integration.instance.GetSkirts(currentCollection);
        loadingItems = true;
        StartCoroutine(ShowItems());
        itemsInViewData.Clear();
        itemsInViewData = items;
        SortList(items);
        ItemList.instance.SetItems(items);
        currentCategory = ItemCategories.Skirts;
        SetFilterColor(skirtsImage);
    }

    /// <summary>
    /// Same pattern as GetShirtsInCollection for dresses in the open collection.
    /// </summary>
    public void GetDressesInCollection()
    {
        if (currentCollection == null)
        {
            return;
        }
        List<Item> items = Integration.instance.GetDresses(currentCollection);
        loadingItems = true;
        StartCoroutine(ShowItems());
        itemsInViewData.Clear();
        itemsInViewData = items;
        SortList(items);
        ItemList.instance.SetItems(items);
        currentCategory = ItemCategories.Dresses;
        SetFilterColor(dressesImage);
    }

    /// <summary>
    /// Same pattern as GetShirtsInCollection for jackets and kimonos in the open collection.
    /// </summary>
    public void GetJacketsInCollection()
    {
        if (currentCollection == null)
        {
            return;
        }
        List<Item> items = Integration.instance.GetJacketsAndKimonos(currentCollection);
        loadingItems = true;
        StartCoroutine(ShowItems());
        itemsInViewData.Clear();
        itemsInViewData = items;
        SortList(items);
        ItemList.instance.SetItems(items);
        currentCategory = ItemCategories.Jackets;
        SetFilterColor(jacketsImage);
    }

    /// <summary>
    /// Same pattern as GetShirtsInCollection for shoes and socks in the open collection.
    /// </summary>
    public void GetShoesInCollection()
    {
        if (currentCollection == null)
        {
            return;
        }
        List<Item> items = Integration.instance.GetShoesAndSocks(currentCollection);
        loadingItems = true;
        StartCoroutine(ShowItems());
        itemsInViewData.Clear();
        itemsInViewData = items;
        SortList(items);
        ItemList.instance.SetItems(items);
        currentCategory = ItemCategories.Shoes;
        SetFilterColor(shoesImage);
    }

    /// <summary>
    /// Same pattern as GetShirtsInCollection for accessories in the open collection.
    /// </summary>
    public void GetAccessoriesInCollection()
    {
        if (currentCollection == null)
        {
            return;
        }
        List<Item> items = Integration.instance.GetAccessories(currentCollection);
        loadingItems = true;
        StartCoroutine(ShowItems());
        itemsInViewData.Clear();
        itemsInViewData = items;
        SortList(items);
        ItemList.instance.SetItems(items);
        currentCategory = ItemCategories.Accessories;
        SetFilterColor(accessoriesImage);
    }


    #region Inspector

    [SerializeField] private Image shirtImage;

    [SerializeField] private Image pantsImage;

    [SerializeField] private Image skirtsImage;

    [SerializeField] private Image dressesImage;

    [SerializeField] private Image jacketsImage;

    [SerializeField] private Image shoesImage;

    [SerializeField] private Image accessoriesImage;

    [SerializeField] private Image hairImage;

    [SerializeField] private Image allImage;

    /// <summary>
    /// Returns the previously active filter icon to white and tints the new one, so exactly one
    /// icon shows as selected after the first call.
    /// </summary>
    public void SetFilterColor(Image filter)
    {
        if (currentlySelectedFilter != null)
        {
            currentlySelectedFilter.color = Color.white;
        }
        filter.color = currentlySelectedFilterColor;
        currentlySelectedFilter = filter;
    }




    #endregion

    public GameObject itemsWindow;

    public GameObject collectionsWindow;

    public Button showCollectionsButton;

    public GameObject removeLayerWindow;

    /// <summary>
    /// Holds the pooled rows used by the layer window; ShowRemoveLayeringWindow fills them by index
    /// and ResetDesignView blanks and hides them all.
    /// </summary>
    public Transform removeLayerItemsParent;

    public GameObject itemsContainer;

    public GameObject backFromRemoveLayeringButton;

    public GameObject removeLayeringButton;

    public GameObject categoriesObject;

    public GameObject collectionsButtonObject;

    public Text firstTutorialText;
    
    public GameObject sortByPriceButtonObject;
}
