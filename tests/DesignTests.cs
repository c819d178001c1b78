// The dress-up editor, submitting and paying, the loot bag, the voting-results box and share.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Cat = Integration.Categories;

public class DesignTests : GameTest
{
    /// <summary>
    /// Read on every access, so each test gets the DesignView of its own scene.
    /// </summary>
    static DesignView View { get { return DesignView.instance; } }

    static bool Loaded(ScreenManager.State state)
    {
        // Both are checked because the state can switch while the loading screen is still up.
        return ScreenManager.instance.currentState == state && !SpriteParser.instance.loadingScreen.activeSelf;
    }

    /// <summary>Starts the game, then the work view.</summary>
    void OpenWork(System.Action<GameServer.Player> player = null)
    {
        StartGame();
        // Waits for the map's notifications popup before the player's record is changed or the
        // work view is opened.
        RunUntil(() => ScreenManager.instance.notificationsPopUp.activeSelf);  // the map's notifications are in (and paid)
        if (player != null)
        {
            player(Player);  // the server's record changed, then fetched as on a resume
            bool done = false;
            Integration.instance.StartCoroutine(Fetched(() => done = true));
            // The fetch runs as a coroutine on the Integration object; the flag is set only once
            // GetStatsLevels has finished.
            RunUntil(() => done);
            // Allows up to 120 seconds, since the counters animate step by step toward the fetched
            // values.
            RunUntil(() => !GlobalManager.instance.animatingCurrencies, 120);  // the top bar has counted to the fetched amounts
        }
        ShowWork();
    }

    /// <summary>The work view as the map's work building opens it.</summary>
    void ShowWork()
    {
        ScreenManager.instance.workView.gameObject.SetActive(true);
        // One frame runs between activating the view and calling InitWrapper.
        Engine.Step();
        ChallengeViewNew.instance.InitWrapper();
        // Also waits for a non-empty open challenge list, because the design tests start
        // challenges from it.
        RunUntil(() => Loaded(ScreenManager.State.WorkView) && Integration.instance.openChallengeList.Count > 0);
    }

    static System.Collections.IEnumerator Fetched(System.Action done)
    {
        yield return Integration.instance.StartCoroutine(Integration.instance.GetStatsLevels());
        done();
    }

    /// <summary>Challenge 1 (R.Hanna, who wears three items) from its details page's start button.</summary>
    void OpenChallenge(System.Action<GameServer.Player> player = null)
    {
        OpenWork(player);
        // Calls the details page's start handler directly; First throws if challenge 1 is not in
        // the open list.
        ChallengeViewNew.instance.ChallengeViewGoButtonWrapper(Integration.instance.openChallengeList.First(c => c.challenge_id == 1));
        RunUntil(() => Loaded(ScreenManager.State.DesignView));
    }

    /// <summary>The daily task (the player's own doll, no items) from the invitation's Go button.</summary>
    void OpenQuest(System.Action<GameServer.Player> player = null)
    {
        OpenWork(player);
        ChallengeViewNew.instance.DailyTaskWrapper();
        // The Go button works only after DailyTaskWrapper has filled in the daily task.
        ChallengeViewNew.instance.dailyTaskGoButton.onClick.Invoke();
        RunUntil(() => Loaded(ScreenManager.State.DesignView));
    }

    static IEnumerable<T> Children<T>(Transform parent) where T : Component
    {
        // Looks only at direct children, in sibling order, and skips those without a T component.
        return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).GetComponent<T>()).Where(c => c != null);
    }

    static void OpenCollection(int id)
    {
        // Skips shop entries whose button is disabled; First throws when the collection has no
        // usable entry.
        Children<ShopInListInfo>(View.shopListParent).First(s => s.collectionID == id && s.goToShopButton.enabled).goToShopButton.onClick.Invoke();
        // A second of frames lets the chosen collection's item list fill in.
        Engine.RunFor(1);
    }

    static List<ItemListElement> Tiles()
    {
        // Inactive tiles are left out, so the result holds only the tiles the list shows.
        return Children<ItemListElement>(ItemList.instance.content).Where(t => t.gameObject.activeSelf).ToList();
    }

    static void Tap(int itemId)
    {
        Tiles().First(t => t.itemInfo.item_id == itemId).itemButton.onClick.Invoke();
        // One frame after the click lets the item reach the doll before the caller reads it.
        Engine.Step();
    }

    /// <summary>Items of collection 1 (level 1, 40 cash each) in these categories.</summary>
    static List<Item> CashItems(params int[] categories)
    {
        // The order follows the item dictionary's values, so First and [n] pick the same item on
        // every call within a run.
        return Integration.instance.itemList.Values.Where(i => i.collectionId == 1 && i.hardCurrency == 0 && categories.Contains(i.categoryId)).ToList();
    }

    [Fact]
    public void DesigningAChallengeDressesTheModelFromACollection()
    {
        OpenChallenge();
        Assert.Equal(3, View.itemsOnDollGameObjects.Count);  // the model's own outfit

        // The model's garment dragged before any tap keeps its place on the doll's 800 px scale.
        DragHandler hair = View.hairContainer.GetComponent<DragHandler>();
        hair.OnBeginDrag(new PointerEventData());
        hair.transform.localPosition = new Vector3(10, -20, 0);
        hair.OnEndDrag(new PointerEventData());
        // The stored x is rescaled from the doll's height to 800 px: with a doll 400 px high, 10 ×
        // 800 / 400 = 20; checked to three decimals.
        Assert.Equal(10 * 800 / View.designViewDoll.rectTransform.rect.height, View.hairContainer.GetComponent<ItemInfo>().xCord, 3);
        // Collection 0 is excluded, so only the locked shop entries of real collections are read,
        // with their level texts.
        Assert.Equal(new[] { "Lv 2", "Lv 3", "Lv 5" }, Children<ShopInListInfo>(View.shopListParent).Where(s => s.lockImage.activeSelf && s.collectionID > 0).Select(s => s.lockText.text));

        OpenCollection(1);
        View.GetShirtsButton.onClick.Invoke();
        Engine.RunFor(1);
        Item shirt = CashItems((int)Cat.Shirts).First();
        // One tile for each shirt in collection 1's shop items.
        Assert.Equal(Integration.instance.GetShirts(Integration.instance.GetShopItems(1)).Count, Tiles().Count);
        // An unowned cash item shows its price as the tile's lock text.
        Assert.Equal(shirt.softCurrency.ToString(), Tiles().First(t => t.itemInfo.item_id == shirt.item_id).lockText.text);

        Tap(shirt.item_id);
        Assert.Equal(shirt.item_id, View.shirtsContainer.GetComponent<ItemInfo>().itemId);
        // The tapped shirt is worn but still marked locked (unpaid), and its tile image is hidden.
        Assert.True(View.shirtsContainer.GetComponent<ItemInfo>().locked);
        Assert.False(Tiles().First(t => t.itemInfo.item_id == shirt.item_id).itemImage.enabled);

        // Clicking an item brings it to the front; dragging it off the doll's left edge takes it off.
        DragHandler drag = View.shirtsContainer.GetComponent<DragHandler>();
        drag.OnPointerClick(new PointerEventData());
        Engine.Step();
        // After the click, the shirt's layer id is the doll's last child index, meaning the front.
        Assert.Equal(View.designViewDoll.transform.childCount - 1, View.shirtsContainer.GetComponent<ItemInfo>().layerId);
        drag.OnBeginDrag(new PointerEventData());
        // An anchored x of −200 puts the shirt past the doll's left edge before the drag ends.
        View.shirtsContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(-200, 0);
        drag.OnEndDrag(new PointerEventData());
        Assert.False(View.itemsOnDollGameObjects.ContainsKey(shirt.item_id));
        // Taking an item off removes its dictionary entry and hides its image; the container
        // itself stays.
        Assert.False(View.shirtsContainer.GetComponent<Image>().enabled);
    }

    [Fact]
    public void TheLayerWindowListsWornItemsReordersAndRemovesThem()
    {
        OpenChallenge();
        View.ShowRemoveLayeringWindow();
        // Only active rows count, one for each of the model's three worn items.
        List<ItemListElement> rows = Children<ItemListElement>(View.removeLayerItemsParent).Where(r => r.gameObject.activeSelf).ToList();
        Assert.Equal(3, rows.Count);
        Assert.True(View.removeLayerWindow.activeSelf);

        rows[2].transform.SetSiblingIndex(0);  // the top layer dragged to the bottom of the window
        // The window's row order is copied back to the doll's children and their layer ids.
        View.ReorderLayersByLayerWindow();
        Engine.Step();
        Assert.Equal(0, rows[2].equivalentItemOnDoll.GetSiblingIndex());
        Assert.Equal(0, rows[2].equivalentItemOnDoll.GetComponent<ItemInfo>().layerId);

        // Removing a row takes its item off the doll and hides both the item's image and the row.
        rows[0].removeButton.onClick.Invoke();
        Assert.Equal(2, View.itemsOnDollGameObjects.Count);
        Assert.False(rows[0].equivalentItemOnDoll.GetComponent<Image>().enabled);
        Assert.False(rows[0].gameObject.activeSelf);
    }

    [Fact]
    public void SortListPutsOwnedItemsLastAndLocksByPriceAndLevel()
    {
        OpenChallenge();
        // Collection 5 items are above the player's level; collection 1 holds cash and diamond
        // items.
        List<Item> items = Integration.instance.GetShopItems(5).Concat(Integration.instance.GetShopItems(1)).ToList();
        Item owned = items.First(i => i.collectionId == 1);
        // Added to the wardrobe before sorting, so SortList marks this item as owned.
        GlobalManager.instance.wardDrobe.Add(owned.item_id);
        // An item with no price at all, at level 1.
        Item free = new Item { item_id = 1, level = 1 };
        items.Add(free);

        View.SortList(items);
        Assert.Same(free, items.First());  // a free item stands first, out of the price order
        Assert.Same(owned, items.Last());
        // An owned item is unlocked and its cash price is set to zero.
        Assert.True(owned.owned && !owned.locked && owned.softCurrency == 0);
        Item highLevel = items.First(i => i.collectionId == 5);
        Assert.Equal(Item.LockSprite.xpLock, highLevel.spriteState);
        // An item above the player's level gets the XP lock sprite, with its required level as the
        // text.
        Assert.Equal("5", highLevel.lockText);
        Item hc = items.First(i => i.collectionId == 1 && i.hardCurrency > 0);
        Assert.Equal(Item.LockSprite.hcLock, hc.spriteState);
        // Only the middle of the list is checked, since the free item and the owned item sit
        // outside the price order.
        List<int> values = items.Skip(1).Take(items.Count - 2).Select(i => i.sortingValue).ToList();
        Assert.Equal(values.OrderBy(v => v), values);

        // With the flag set, the same middle section must come out in descending order.
        View.listSortedExpensiveOnTop = true;
        View.SortList(items);
        Assert.Same(free, items.First());
        values = items.Skip(1).Take(items.Count - 2).Select(i => i.sortingValue).ToList();
        Assert.Equal(values.OrderByDescending(v => v), values);
    }

    [Fact]
    public void PriceSortButtonReversesTheShownList()
    {
        int[] owned = { 1006, 1007 };  // of collections 2 and 3
        // The two owned items are added to the server's wardrobe and fetched before the challenge
        // opens.
        OpenChallenge(p => p.auth.wardrobe.AddRange(owned));
        OpenCollection(1);
        View.GetAllItemsButton.onClick.Invoke();  // cash items (40) and diamond items (55 a diamond)
        Engine.RunFor(1);
        List<Item> before = Tiles().Select(t => t.itemInfo).ToList();
        // The shown list is in ascending sortingValue order by default.
        Assert.Equal(before.OrderBy(i => i.sortingValue), before);

        View.ChangeSortingOrder();
        Engine.RunFor(1);
        List<Item> after = Tiles().Select(t => t.itemInfo).ToList();
        // Values are compared rather than ids, since items of equal value may swap places when
        // reversed.
        Assert.Equal(before.OrderByDescending(i => i.sortingValue).Select(i => i.sortingValue), after.Select(i => i.sortingValue));
        // The reversed list holds the same items, compared as sorted ids.
        Assert.Equal(before.Select(i => i.item_id).OrderBy(id => id), after.Select(i => i.item_id).OrderBy(id => id));

        // The wardrobe is what the button sorts once it is shown.
        View.GetWardrobeItemsButton.onClick.Invoke();
        // After switching to the wardrobe, the sort button reorders the wardrobe list, which holds
        // just the two owned items.
        View.ChangeSortingOrder();
        Engine.RunFor(1);
        Assert.Equal(owned, Tiles().Select(t => t.itemInfo.item_id).OrderBy(id => id));
    }

    [Fact]
    public void SubmittingAChallengeChargesStoresAndPaysOnTheServer()
    {
        OpenChallenge();
        OpenCollection(1);
        View.GetShirtsButton.onClick.Invoke();
        Engine.RunFor(1);
        Item shirt = CashItems((int)Cat.Shirts).First();
        Tap(shirt.item_id);
        // Both the server's cash and the top bar's shown cash are captured before paying.
        int sc = Player.auth.sc, shown = int.Parse(GlobalManager.instance.softCurrencyText.text);

        View.submitButton.onClick.Invoke();
        // An unpaid item on the doll makes submit open the purchase popup instead of sending at
        // once.
        Assert.True(View.purchasableItemsPopUp.activeSelf);
        Engine.RunFor(1);
        Assert.Equal(Vector3.one, View.purchasableItemsPopUp.transform.localScale);  // scaled in
        Assert.Equal(shirt.softCurrency.ToString(), View.purchaseablePopUpSoftCurrOverall.text);
        // The player can afford the shirt, so no shortage text is shown.
        Assert.False(View.notEnoughText.enabled);
        View.purchaseablePopUp_BuyButton.onClick.Invoke();
        RunUntil(() => server.designs.Any(d => d.user_id == Player.auth.user_id));

        GameServer.Design design = server.designs.Last();
        Assert.Equal(1, design.challenge_id);
        Assert.Contains(shirt.item_id, design.items);
        // Four items are sent: the model's three and the bought shirt.
        Assert.Equal(4, design.items.Count);
        Assert.Contains(shirt.item_id, Player.auth.wardrobe);
        // The price is charged and the challenge's 200 is paid on the server: with 1000 before and
        // a 40-cash shirt, 1000 − 40 + 200 = 1160.
        Assert.Equal(sc - shirt.softCurrency + 200, Player.auth.sc);
        Assert.Equal(ScreenManager.State.RewardView, ScreenManager.instance.currentState);
        // The top bar drops by the price only; the reward is not counted in here.
        Assert.Equal((shown - shirt.softCurrency).ToString(), GlobalManager.instance.softCurrencyText.text);
    }

    [Fact]
    public void AModelsOwnGarmentsStayFreeAfterAnEarlierDesignPricedThatPlace()
    {
        OpenChallenge();
        OpenCollection(1);
        View.GetAllItemsButton.onClick.Invoke();
        Engine.RunFor(1);
        // These pants are worn only in challenge 1; they are neither bought nor submitted.
        Tap(CashItems((int)Cat.Pants).First().item_id);  // priced pants in the pants place, then Kim, who wears her own pants
        int sc = Player.auth.sc;
        // ShowWork reopens the work view in the same session, so the game is not started again.
        ShowWork();
        ChallengeViewNew.instance.ChallengeViewGoButtonWrapper(Integration.instance.openChallengeList.First(c => c.challenge_id == 2));
        RunUntil(() => Loaded(ScreenManager.State.DesignView));

        View.submitButton.onClick.Invoke();
        Assert.False(View.purchasableItemsPopUp.activeSelf);  // nothing to buy: submitted at once
        RunUntil(() => server.designs.Any(d => d.user_id == Player.auth.user_id));
        Assert.Equal(2, server.designs.Last().challenge_id);
        // Nothing is charged, and challenge 2 pays 150.
        Assert.Equal(sc + 150, Player.auth.sc);
    }

    [Fact]
    public void ShortOfCashBuysWithDiamondsAt55CashEach()
    {
        // The player has only 10 cash, well short of two 40-cash items.
        OpenChallenge(p => p.auth.sc = 10);
        OpenCollection(1);
        View.GetAllItemsButton.onClick.Invoke();
        Engine.RunFor(1);
        Tap(CashItems((int)Cat.Shirts).First().item_id);
        Tap(CashItems((int)Cat.Pants).First().item_id);  // 80 cash in all: 70 short, 2 diamonds

        int hc = Player.auth.hc;
        View.submitButton.onClick.Invoke();
        Assert.Equal("You don't have enough money to buy these items!", View.notEnoughText.text);
        // The cash buy button is hidden, and the diamond price is shown instead.
        Assert.False(View.purchaseablePopUp_BuyButton.gameObject.activeSelf);
        Assert.Equal("2", View.diamondsBuyAmountText.text);

        View.buyWithDiamondsButton.onClick.Invoke();
        RunUntil(() => server.designs.Any(d => d.user_id == Player.auth.user_id));
        Assert.Equal(hc - 2, Player.auth.hc);
        // 10 + 2 diamonds converted to cash − 80 for the two items + 200 reward: at 55 cash a
        // diamond, 10 + 110 − 80 + 200 = 240.
        Assert.Equal(10 + 2 * GameServer.Server.CashPerDiamond - 80 + 200, Player.auth.sc);
    }

    [Fact]
    public void PurchasePopUpSaysWhatIsShort()
    {
        OpenChallenge();
        OpenCollection(1);
        View.GetAllItemsButton.onClick.Invoke();
        Engine.RunFor(1);
        Item hcItem = Integration.instance.GetShopItems(1).First(i => i.hardCurrency > 0);
        Tap(hcItem.item_id);
        // The worn copy's ItemInfo is edited below, so each check forces a different shortfall
        // without touching the shop list.
        ItemInfo worn = View.AssignContainer(hcItem).GetComponent<ItemInfo>();

        // Diamonds short.
        GlobalManager.instance.currentHardCurrency = 0;
        View.submitButton.onClick.Invoke();
        Assert.Equal("You don't have enough diamonds to buy these items!", View.notEnoughText.text);
        Assert.False(View.purchaseablePopUp_BuyButton.gameObject.activeSelf);
        Assert.Equal(hcItem.hardCurrency.ToString(), View.purchaseablePopUpHardCurrOverall.text);
        // A diamonds-only purchase shows the diamond total and hides the cash total.
        Assert.False(View.purchaseablePopUpSoftCurrOverall.enabled);

        // Level short (a level-5 item worn).
        GlobalManager.instance.currentHardCurrency = 20;
        // The player can now afford the diamonds, so the level is the only thing short.
        worn.level = 5;
        View.submitButton.onClick.Invoke();
        Assert.Equal("Your level is not high enough to buy these items!", View.notEnoughText.text);

        // Not enough diamonds for the cash.
        worn.level = 1;
        // 5000 cash is more than the 20 diamonds can cover.
        worn.softCurrency = 5000;
        View.submitButton.onClick.Invoke();
        Assert.Equal("You don't have enough money to buy these items!", View.notEnoughText.text);
        View.buyWithDiamondsButton.onClick.Invoke();
        Assert.True(View.notEnoughDiamondsPopUp.activeSelf);
        Engine.RunFor(1);
        // After a second of frames, still no design from this player has reached the server.
        Assert.DoesNotContain(server.designs, d => d.user_id == Player.auth.user_id);
    }

    [Fact]
    public void AOneItemDollIsNotEnoughButTwoOwnedItemsSubmitAtOnce()
    {
        int[] owned = { 1005, 1025 };  // a shirt and trousers of collection 1, in the player's wardrobe
        OpenQuest(p => p.auth.wardrobe.AddRange(owned));
        // The player's own doll starts with nothing on it.
        Assert.Empty(View.itemsOnDollGameObjects);
        // Hair put on an empty doll goes over every other layer.
        OpenCollection(1);
        View.GetAllItemsButton.onClick.Invoke();
        Engine.RunFor(1);
        Tap(CashItems(6).First().item_id);
        Assert.Equal(View.designViewDoll.transform.childCount - 1, View.hairContainer.transform.GetSiblingIndex());
        // The hair is removed again so it does not count toward the items submitted.
        View.hairContainer.GetComponent<DragHandler>().Delete();
        // Collection 0 lists the items the player already owns.
        OpenCollection(0);
        View.GetAllItemsButton.onClick.Invoke();
        Engine.RunFor(1);
        Assert.Equal(owned, Tiles().Select(t => t.itemInfo.item_id).OrderBy(id => id));
        // Owned items show no lock.
        Assert.All(Tiles(), t => Assert.False(t.lockImage.enabled));
        Tap(owned[0]);

        View.submitButton.onClick.Invoke();
        // A single item is too few: submit opens the not-enough-items popup, not the purchase
        // popup.
        Assert.True(View.notEnoughItemsPopUp.activeSelf);
        Assert.False(View.purchasableItemsPopUp.activeSelf);

        Tap(owned[1]);
        int sc = Player.auth.sc;
        View.submitButton.onClick.Invoke();
        Assert.False(View.purchasableItemsPopUp.activeSelf);
        RunUntil(() => server.designs.Any(d => d.user_id == Player.auth.user_id));
        Assert.Equal(100, server.designs.Last().quest_id);
        // Only the two owned items are sent, compared as sorted ids.
        Assert.Equal(owned, server.designs.Last().items.OrderBy(id => id));
        Assert.Equal(sc + 150, Player.auth.sc);  // nothing charged, the daily task paid
    }

    [Fact]
    public void TheLootBagPaysIntoTheCountersAndLevelsUp()
    {
        SubmitChallenge(p => p.exp = 40);  // the challenge's 60 xp reach level 2 (100)
        // The reward view shows the challenge's cash and XP.
        Assert.Contains("200", Screen());
        Assert.Contains("60", Screen());
        int level = GlobalManager.instance.userLevel;
        // Each GetSwag call waits until the bag can be pressed and no swag animation is running.
        RunUntil(() => RewardView.instance.canPress && !RewardView.instance.animatingSwag);
        RewardView.instance.GetSwag();  // the cash counts up before the bag is empty
        // The top bar must count up to the server's cash before the bag is tapped for the XP.
        RunUntil(() => GlobalManager.instance.softCurrencyText.text == Player.auth.sc.ToString());
        RunUntil(() => RewardView.instance.canPress && !RewardView.instance.animatingSwag);
        RewardView.instance.GetSwag();  // the XP
        RunUntil(() => GlobalManager.instance.lvlUpPopUp.activeSelf);
        Assert.Contains("You have reached level 2!", Screen());
        Assert.Contains("You unlocked the Gala collection!", Screen());
        // The reward view returns to the work view once the level-up popup is done.
        RunUntil(() => Loaded(ScreenManager.State.WorkView));
        Assert.Equal(level + 1, GlobalManager.instance.userLevel);
    }

    [Fact]
    public void AQuestFromTheBoardRewardsTheModelThatTheDollMet()
    {
        // The first quest's doll reward is cleared before the game starts, so quest 101 is fetched
        // without a model.
        server.quests[0].rewards.doll = null;  // quest 101 rewards no model
        StartGame();
        SubmitQuestFromTheBoard(102, 0);
        Engine.RunFor(1);
        Assert.Contains("You met <color=#5B6BA6FF>Taylor</color>. She was impressed with your style.", Screen());

        // Without a model the reward view still counts what was paid.
        RunUntil(() => !GlobalManager.instance.animatingCurrencies);
        int shown = int.Parse(GlobalManager.instance.softCurrencyText.text);
        // Index 1 takes a different shirt and pants, since the first ones were bought in quest 102
        // and now cost nothing.
        int paid = SubmitQuestFromTheBoard(101, 1);
        // The shown cash must drop by exactly what was paid.
        RunUntil(() => GlobalManager.instance.softCurrencyText.text == (shown - paid).ToString());
    }

    /// <summary>Dresses the board's quest in the nth cash shirt and pants of collection 1 and pays; returns the cost.</summary>
    int SubmitQuestFromTheBoard(int questId, int n)
    {
        HomeView.instance.InitWrapper();
        RunUntil(() => Loaded(ScreenManager.State.HomeView));
        HomeView.instance.currentlyDownloadedQuestss[questId].GetComponent<QuestInfo>().questButton.onClick.Invoke();
        HomeView.instance.goToQuestButton.onClick.Invoke();
        RunUntil(() => Loaded(ScreenManager.State.DesignView));
        OpenCollection(1);
        View.GetAllItemsButton.onClick.Invoke();
        Engine.RunFor(1);
        // Both items are cash items, so the purchase popup opens and its Buy button pays.
        Item shirt = CashItems((int)Cat.Shirts)[n], pants = CashItems((int)Cat.Pants)[n];
        Tap(shirt.item_id);
        Tap(pants.item_id);
        View.submitButton.onClick.Invoke();
        View.purchaseablePopUp_BuyButton.onClick.Invoke();
        // Waits for both the design on the server and the reward view.
        RunUntil(() => server.designs.Any(d => d.quest_id == questId) && Loaded(ScreenManager.State.RewardView));
        // The cost comes from the items' cash prices, which the caller compares with the top bar.
        return shirt.softCurrency + pants.softCurrency;
    }

    [Fact]
    public void TheVotingResultsBoxShowsTheTimeAndTheSharePictureIsDownloaded()
    {
        SubmitChallenge();
        // The share picture's download completes before the reward box is checked.
        RunUntil(() => SocialShare.instance.imgDownloadComplete);
        // Two more seconds let the voting-results box slide into place.
        Engine.RunFor(2);
        Assert.Equal(0, RewardView.instance.votingResultsBox.anchoredPosition.y);
        Assert.Equal("24 hours, 0 minutes", RewardView.instance.votingResultsTimeText.text);  // the voting takes a day
        // The share URL points to this design's image on the server, named after its save id.
        Assert.Equal(GameServer.Server.Img("design" + server.designs.Last().save_id), SocialShare.instance.currentUrl);

        RewardView.instance.challengeShareButton.onClick.Invoke();
        Assert.False(RewardView.instance.wantToShare);  // the picture is there already: nothing to wait for
    }

    void SubmitChallenge(System.Action<GameServer.Player> player = null)
    {
        // Goes through the challenge 1 path, with an optional change to the player's record.
        OpenChallenge(player);
        OpenCollection(1);
        View.GetShirtsButton.onClick.Invoke();
        Engine.RunFor(1);
        // One priced shirt makes the submit open the purchase popup.
        Tap(CashItems((int)Cat.Shirts).First().item_id);
        View.submitButton.onClick.Invoke();
        View.purchaseablePopUp_BuyButton.onClick.Invoke();
        RunUntil(() => server.designs.Any(d => d.user_id == Player.auth.user_id) && Loaded(ScreenManager.State.RewardView));
        // One more second after the reward view is up, before the caller reads it.
        Engine.RunFor(1);
    }
}
