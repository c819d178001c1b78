// The shop's collection banners, the item grid of one collection and the purchase window.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Builds one entry per child of content, in child order, by taking that child's component of
    /// type T, so the array lines up with what the list shows on screen.
    /// </summary>
    static T[] Rows<T>(Transform content) where T : Component
    {
        return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<T>()).ToArray();
    }

    ShopPrefabCollection[] OpenShop()
    {
        ShopView.instance.InitShopView();
        // The banners are read only after the screen transition has finished.
        RunUntil(() => !ScreenManager.instance.inTransition);
        return Rows<ShopPrefabCollection>(ShopView.instance.shopListCollection.content);
    }

    ShopItemsPrefab[] OpenCollection(ShopPrefabCollection banner)
    {
        // Taps the banner and waits for the item view's transition to end, then returns that
        // view's rows.
        banner.collectionButton.onClick.Invoke();
        RunUntil(() => !ScreenManager.instance.inTransition);
        return Rows<ShopItemsPrefab>(ShopItemsView.instance.shopItemsList.content);
    }

    // The server's state fetched again, as a resume does.
    void FetchStats()
    {
        // The request runs as a coroutine on Integration, and the engine is then advanced so that
        // it can finish before the test reads anything.
        Integration.instance.StartCoroutine(Integration.instance.GetStats());
        Engine.RunFor(1);
    }

    [Fact]
    public void ShopShowsBannersThenTheItemGridThenThePurchaseWindow()
    {
        StartGame();
        ShopPrefabCollection[] banners = OpenShop();

        Assert.Equal(ScreenManager.State.ShopView, ScreenManager.instance.currentState);
        // One banner per server collection, in the server's order, each labelled with its level.
        Assert.Equal(server.collections.Select(c => "Lvl " + c.level), banners.Select(b => b.lvlText.text));
        // A new player is at level 1, so every collection above level 1 shows its lock.
        Assert.Equal(server.collections.Select(c => c.level > 1), banners.Select(b => b.lockImage.gameObject.activeSelf));

        ShopItemsPrefab[] rows = OpenCollection(banners[0]);
        List<Item> items = server.items.Where(i => i.collectionId == server.collections[0].collectionId).ToList();
        Assert.Equal(ScreenManager.State.ShopItemsView, ScreenManager.instance.currentState);
        // Each row holds four items, so the row count is the item count rounded up. For example, 9
        // items give (9 + 3) / 4 = 3 rows.
        Assert.Equal((items.Count + 3) / 4, rows.Length);
        // An item shows its diamond price when it has one and its cash price otherwise. Empty
        // slots in the last row have blank text and are dropped, so the shown prices line up with
        // the items one for one.
        Assert.Equal(items.Select(i => (i.hardCurrency == 0 ? i.softCurrency : i.hardCurrency).ToString()),
            rows.SelectMany(r => r.prices.Take(4)).Select(p => p.text).Where(t => t != ""));

        rows[0].itemButtons[0].onClick.Invoke();
        Assert.True(ShopItemsView.instance.purchaseWindow.activeInHierarchy);
        // This expects the first item of the collection to have no diamond price, so the window
        // shows the cash price and the cash sprite.
        Assert.Equal(items[0].softCurrency.ToString(), ShopItemsView.instance.purchasePriceText.text);
        Assert.Same(ShopItemsView.instance.scSprite, ShopItemsView.instance.purchaseCurrencyImage.sprite);
        Assert.True(ShopItemsView.instance.purchaseBuyButton.gameObject.activeSelf);
    }

    [Fact]
    public void BannersAboveThePlayersLevelAreLockedUntilThePlayerReachesIt()
    {
        StartGame();
        // Exactly one collection must be at level 3.
        ShopPrefabCollection locked = OpenShop().Single(b => b.currentCollection.level == 3);
        locked.collectionButton.onClick.Invoke();
        // Tapping a locked banner leaves the game in the shop view.
        Engine.RunFor(1);
        Assert.Equal(ScreenManager.State.ShopView, ScreenManager.instance.currentState);

        Player.exp = 300;  // level 3
        FetchStats();
        // The shop is reopened by way of the map so that its banners are built again from the
        // stats just fetched.
        ShopPrefabCollection[] banners = OpenShopAgain();
        // At level 3 only the collections above level 3 stay locked.
        Assert.Equal(server.collections.Select(c => c.level > 3), banners.Select(b => b.lockImage.gameObject.activeSelf));
        OpenCollection(banners.Single(b => b.currentCollection.level == 3));
        Assert.Equal(ScreenManager.State.ShopItemsView, ScreenManager.instance.currentState);
    }

    ShopPrefabCollection[] OpenShopAgain()
    {
        ScreenManager.instance.ShowMapView();
        RunUntil(() => !ScreenManager.instance.inTransition);
        return OpenShop();
    }

    [Fact]
    public void OwnedItemsShowOwnedAndDiamondItemsTheirDiamondPrice()
    {
        StartGame();
        List<Item> items = server.items.Where(i => i.collectionId == server.collections[0].collectionId).ToList();
        // The second item sits at row 0, slot 1, which is where the checks below look for "Owned".
        Item owned = items[1], diamonds = items.First(i => i.hardCurrency > 0);
        // The item is added to the player's wardrobe and then fetched again, so the client sees it
        // as owned before the shop is built.
        Player.auth.wardrobe.Add(owned.item_id);
        FetchStats();

        ShopItemsPrefab[] rows = OpenCollection(OpenShop()[0]);
        Assert.Equal("Owned", rows[0].prices[1].text);
        Assert.False(rows[0].currencyImages[1].enabled);
        // Index d maps to row d / 4 and slot d % 4. For example, index 6 is row 1, slot 2.
        int d = items.IndexOf(diamonds);
        Assert.Equal(diamonds.hardCurrency.ToString(), rows[d / 4].prices[d % 4].text);
        Assert.Same(ShopItemsView.instance.hcSprite, rows[d / 4].currencyImages[d % 4].sprite);
        // For example, 10 items leave 2 in the last row, so slot 2 is the first blank one. When
        // the count is a multiple of 4 the last row is full and nothing is checked.
        int last = items.Count % 4;  // the last row's unused slots are blank
        if (last > 0) Assert.False(rows.Last().itemImages[last].enabled);

        rows[0].itemButtons[1].onClick.Invoke();
        Assert.Equal("Owned", ShopItemsView.instance.purchasePriceText.text);
        // An owned item offers no buy button.
        Assert.False(ShopItemsView.instance.purchaseBuyButton.gameObject.activeSelf);
        ShopItemsView.instance.purchaseCloseButton.onClick.Invoke();
        Assert.False(ShopItemsView.instance.purchaseWindow.activeSelf);

        rows[d / 4].itemButtons[d % 4].onClick.Invoke();
        Assert.Equal(diamonds.hardCurrency.ToString(), ShopItemsView.instance.purchasePriceText.text);
        Assert.Same(ShopItemsView.instance.hcSprite, ShopItemsView.instance.purchaseCurrencyImage.sprite);
        ShopItemsView.instance.purchaseBuyButton.onClick.Invoke();  // buying goes by a design: to the work view
        // The purchase window is expected to be closed once the game has reached the work view.
        RunUntil(() => ScreenManager.instance.currentState == ScreenManager.State.WorkView);
        Assert.False(ShopItemsView.instance.purchaseWindow.activeSelf);
    }
}
