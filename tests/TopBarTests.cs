// The top bar's level popup and currency counters, the energy timer, the no-energy popup and the
// refill by an ad.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TopBarTests : GameTest
{
    static GlobalManager Top { get { return GlobalManager.instance; } }

    // Starts as the seeded player Mia (exp 150: level 2 of 100-300; 2000 cash, 40 diamonds), restored from
    // the saved game, with this much energy and the next point this many seconds away.
    void StartAsMia(int energy, int refill = 300)
    {
        Directory.CreateDirectory(Path.Combine(data, "SavedGames"));
        File.WriteAllText(Path.Combine(data, "SavedGames", "playerCid"), "seed-mia");
        server.players["seed-mia"].energy = energy;
        // The last point is placed EnergySeconds minus refill seconds in the past, so the next one
        // comes refill seconds from now. For example, a refill of 4 makes the timer start near
        // 00:04.
        server.players["seed-mia"].energyTime = DateTime.UtcNow.AddSeconds(refill - GameServer.Server.EnergySeconds);
        StartGame();
    }

    [Fact]
    public void LevelPopupShowsTheLevelAndItsProgress()
    {
        StartAsMia(20);
        Top.ShowLvlInfoPopUp();
        Engine.RunFor(1);

        Assert.True(Top.lvlInfoPopUp.activeSelf);
        Assert.Equal("2", Top.lvlInfoPopUpText.text);
        // The progress reads the exp against the top of the level's range.
        Assert.Equal("150/300", Top.lvlProgressText.text);
        Assert.InRange(Top.lvlFill.fillAmount, 0.25f, 0.3f);  // filled in steps of 0.05
        Assert.Contains("LevelInfoPopup", Analytics.Screens);
    }

    [Fact]
    public void CountersCountToTheValuesTheServerSends()
    {
        StartAsMia(20);
        // The player's server record is changed and then fetched again, so the counters have new
        // targets to count toward.
        Player.auth.sc = 2060;
        Player.auth.hc = 35;
        Top.StartCoroutine(Integration.instance.GetStats());
        Engine.RunFor(1);
        int shown = int.Parse(Top.softCurrencyText.text);
        // After one step of the engine the cash counter is part way between the old 2000 and the
        // new 2060, with both ends excluded.
        Assert.InRange(shown, 2001, 2059);

        RunUntil(() => !Top.animatingCurrencies);
        // When the count has finished, both the top bar and the purchase-screen counters show the
        // new values.
        Assert.Equal(new[] { "2060", "35", "2060", "35" }, new[] { Top.softCurrencyText.text, Top.hardCurrencyText.text, Top.softCurrencyIAPText.text, Top.hardCurrencyIAPText.text });
    }

    [Fact]
    public void EnergyRefillsAfterTheRefillSecondsThenEvery300SecondsUpTo20()
    {
        StartAsMia(18, refill: 4);
        Assert.Equal("18/20", Top.userEnergyText.text);
        // Starting up uses some of the 4 seconds, so the timer shows 00:03 or 00:02.
        Assert.Matches(@"^00:0[23]$", Top.energyTimer.text);

        RunUntil(() => Top.userEnergyText.text == "19/20", 4);
        Engine.RunFor(1);
        // One step after the point arrives, the timer shows the next 300-second wait less that
        // step.
        Assert.Equal("04:59", Top.energyTimer.text);
        float start = Time.time;
        RunUntil(() => Top.userEnergyText.text == "20/20", 300);
        // The start time is taken about a second after the 19th point, so the 20th arrives about
        // 299 seconds later.
        Assert.InRange(Time.time - start, 298.5f, 299.5f);
        Assert.False(Top.energyTimer.enabled);  // (the server refills on its own clock, not the engine's)
    }

    [Fact]
    public void NoEnergyPopupCountsDownAndTheAdStandInHasNoAd()
    {
        StartAsMia(3, refill: 90);
        Top.ShowNoEnergyPopUp();
        Engine.RunFor(1);
        ChallengeViewNew work = ChallengeViewNew.instance;
        Assert.True(work.noEnergyPopUp.activeInHierarchy);
        // With 90 seconds left and a step already run, the popup reads 01:2x.
        Assert.Matches(@"^\+1 energy in 01:2\d$", work.noEnergyTimer.text);

        work.RefillEnergyBoost();
        Assert.True(Top.videoBoostInfoPopUp.activeSelf);
        // No ad plays, so the boost is not granted.
        Assert.False(HyprMediateManager.instance.energyBoost);
        Engine.RunFor(1);
        Assert.Equal("3/20", Top.userEnergyText.text);
        // Energy stays at 3, both on the top bar and in the server's record.
        Assert.Equal(3, server.AuthOf(Player).energy.level);

        // Turning down the refill closes the no-energy popup.
        Top.EnergyRefillPopUpNoButton();
        Assert.False(work.noEnergyPopUp.activeSelf);
    }

    [Fact]
    public void NoEnergyPopupStaysShutWithFullEnergy()
    {
        StartAsMia(20);
        Top.ShowNoEnergyPopUp();
        Engine.RunFor(1);
        // With full energy the work view is not opened.
        Assert.False(Top.challengeView.activeSelf);
        Assert.Equal("20/20", Top.userEnergyText.text);
    }
}
