// Diamonds and the starter pack bought through the store stand-in, and diamonds turned into cash.
using UnityEngine;
using Xunit;

public class PurchaseTests : GameTest
{
    // The top bar's counters once their count-up animation is over.
    // (they count one unit a frame).
    void RunUntilCounters(int sc, int hc)
    {
        // Waits until both top-bar counters show exactly the given sums; the bound of 400 gives a
        // long count-up room to finish.
        RunUntil(() => GlobalManager.instance.softCurrencyText.text == sc.ToString() && GlobalManager.instance.hardCurrencyText.text == hc.ToString(), 400);
    }

    [Fact]
    public void BuyingDiamondsIsUnpaidUntilTheStoreSaysPaidThenTheServerAddsThem()
    {
        StartGame();
        // Snapshot of both balances before anything is bought, used as the base for every expected
        // sum.
        int sc = Player.auth.sc, hc = Player.auth.hc;
        IAPManager.instance.OpenIAPWindow();
        Assert.True(IAPManager.instance.IAPWindow.activeSelf);

        // Before TestPurchasesPaid is set, a purchase is not paid: the diamond balance is
        // unchanged and no BoughtIAP event is logged.
        IAPManager.instance.Buy25Diamonds();
        Engine.RunFor(1);
        Assert.Equal(hc, Player.auth.hc);
        Assert.DoesNotContain(Analytics.Events, e => e.category == "BoughtIAP");

        // Once the store reports purchases as paid, the same button has to credit 25 diamonds, log
        // the event and tag the player as a purchaser.
        UnityEngine.Purchasing.UnityPurchasing.TestPurchasesPaid = true;
        IAPManager.instance.Buy25Diamonds();
        RunUntilCounters(sc, hc + 25);
        Assert.Equal(hc + 25, Player.auth.hc);
        Assert.Contains(Analytics.Events, e => e.category == "BoughtIAP" && e.action == "25_diamonds");
        Assert.Equal("Purchaser", OneSignal.Tags["boughtIAP"]);
    }

    [Fact]
    public void StarterPackGivesDiamondsAndCashAndIsHiddenFromThenOn()
    {
        StartGame();
        int sc = Player.auth.sc, hc = Player.auth.hc;
        // A new player sees the starter pack offer at start.
        Assert.True(IAPManager.instance.StarterPack.activeSelf);
        UnityEngine.Purchasing.UnityPurchasing.TestPurchasesPaid = true;

        IAPManager.instance.BuyStarterPack();
        // Both counters must end up raised by the server's starter pack amounts of cash and
        // diamonds.
        RunUntilCounters(sc + GameServer.Server.StarterPackSc, hc + GameServer.Server.StarterPackHc);
        Assert.True(Player.starterPack);
        Assert.False(IAPManager.instance.StarterPack.activeSelf);
        Assert.False(IAPManager.instance.StarterPackHeadLine.activeSelf);
        Assert.False(IAPManager.instance.starterPackMapIcon.activeSelf);

        StartGame();  // the next start hides it from the beginning
        Assert.False(IAPManager.instance.StarterPack.activeSelf);
        Assert.False(IAPManager.instance.starterPackMapIcon.activeSelf);
    }

    [Fact]
    public void ConvertingTenDiamondsTwiceAsksThenTheServerMovesThemToCash()
    {
        StartGame();
        int sc = Player.auth.sc, hc = Player.auth.hc;

        // The first conversion asks first; the question states the rate of 10 diamonds to 500
        // cash.
        IAPManager.instance.Click10Diamonds();
        Assert.True(IAPManager.instance.confirmationWindow.activeSelf);
        Assert.Contains("Would you like to convert 10 diamonds to 500 cash?", Screen());
        IAPManager.instance.confirmationWindowButton.onClick.Invoke();
        // Waits until the diamonds are taken, then runs one second, so the second conversion
        // starts while the counters are still animating.
        RunUntil(() => Player.auth.hc == hc - 10);
        Engine.RunFor(1);

        // A second conversion confirmed while the counters still count the first: they end on the latest sums.
        Assert.True(GlobalManager.instance.animatingCurrencies);
        IAPManager.instance.Click10Diamonds();
        IAPManager.instance.confirmationWindowButton.onClick.Invoke();
        // Two conversions of 10 diamonds each: cash rises by 2 × 500 = 1000 and diamonds fall by
        // 20.
        RunUntilCounters(sc + 1000, hc - 20);
        Assert.Equal(sc + 1000, Player.auth.sc);
        Assert.Equal(hc - 20, Player.auth.hc);
        Assert.False(IAPManager.instance.notEnoughDiamondsPopUp.activeSelf);
    }

    [Fact]
    public void EachConversionNeedsItsDiamondsElseTheNotEnoughPopUpShows()
    {
        StartGame();
        // Each entry is a click method with its diamond cost and the cash it should pay: 10 → 500,
        // 20 → 1100, 40 → 2300, 100 → 6000.
        var rates = new (System.Action click, int hc, int sc)[] { (IAPManager.instance.Click10Diamonds, 10, 500),
            (IAPManager.instance.Click20Diamonds, 20, 1100), (IAPManager.instance.Click40Diamonds, 40, 2300), (IAPManager.instance.Click100Diamonds, 100, 6000) };
        foreach (var rate in rates)
        {
            // One diamond short: the pop-up, no question.
            Player.auth.hc = rate.hc - 1;
            // The balance is set in both places, because the final wait checks both.
            GlobalManager.instance.userAuth.hc = rate.hc - 1;
            // Closes the confirmation window beforehand, so the next assert shows that the click
            // itself did not open it.
            IAPManager.instance.confirmationWindow.SetActive(false);
            rate.click();
            Assert.True(IAPManager.instance.notEnoughDiamondsPopUp.activeSelf);
            Assert.False(IAPManager.instance.confirmationWindow.activeSelf);
            IAPManager.instance.notEnoughDiamondsPopUp.SetActive(false);

            // Exactly enough: the question names the rate, and confirming gives that much cash.
            Player.auth.hc = rate.hc;
            GlobalManager.instance.userAuth.hc = rate.hc;
            int sc = Player.auth.sc;
            rate.click();
            Assert.Contains(string.Format("Would you like to convert {0} diamonds to {1} cash?", rate.hc, rate.sc), Screen());
            IAPManager.instance.confirmationWindowButton.onClick.Invoke();
            // With exactly the cost in hand, the balance must drop to 0 in both places; for
            // example, 100 diamonds become 6000 cash.
            RunUntil(() => Player.auth.hc == 0 && GlobalManager.instance.userAuth.hc == 0);
            Assert.Equal(sc + rate.sc, Player.auth.sc);
            Assert.False(IAPManager.instance.notEnoughDiamondsPopUp.activeSelf);
        }
    }
}
