// Rating duels and their reward, the challenge boost timer, the map and shop boost timers.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RatingTests : GameTest
{
    static RatingView Rating { get { return RatingView.instance; } }

    static bool CanChoose()
    {
        return Rating.canChoose;
    }

    void OpenRating()
    {
        StartGame();
        RunUntil(() => ScreenManager.instance.notificationsPopUp.activeSelf);  // the map's notifications are in (and paid)
        Rating.InitWrapper();
        // Voting is possible only once all four hold: the state is RatingView, the loading screen
        // is gone, canChoose is set and the ratings canvas is enabled.
        RunUntil(() => ScreenManager.instance.currentState == ScreenManager.State.RatingView && !SpriteParser.instance.loadingScreen.activeSelf && CanChoose()
            && ScreenManager.instance.ratingsView.GetComponent<Canvas>().enabled);
    }

    /// <summary>Picks a side for each pair in turn, waiting for each next pair to load.</summary>
    void Vote(params bool[] left)
    {
        // true picks the left entry, false the right one.
        foreach (bool l in left)
        {
            // Waits for canChoose before each click, so a vote never lands while the next pair is
            // still loading.
            RunUntil(CanChoose);
            (l ? Rating.leftHeartButton : Rating.rightHeartButton).onClick.Invoke();
            // One step lets the click's handling begin before the next wait checks canChoose
            // again.
            Engine.Step();
        }
    }

    /// <summary>
    /// Only the votes the server received for the player's current cid.
    /// </summary>
    PostRating[] Votes { get { return server.votes.Where(v => v.cid == Player.auth.cid).ToArray(); } }

    [Fact]
    public void EveryPairGetsAVoteThenTheRewardIsPaidAndShown()
    {
        OpenRating();
        Assert.Contains("Red carpet gala", Screen());
        // This duel has three pairs, so three votes finish it.
        Assert.Equal(3, Integration.instance.duel.duelPairList.Count);
        int sc = Player.auth.sc;

        Vote(true, true, true);
        Assert.True(Rating.winnerBox.activeSelf);
        // After the last vote, the winner box names the left entry of the third pair.
        Assert.Equal(Integration.instance.duel.duelPairList[2].entryOne.username, Rating.winnerUsername.text);
        RunUntil(() => Rating.rewardPopUp.activeSelf);
        Assert.Equal(GameServer.Server.RatingRewardSc.ToString(), Rating.rewardText.text);
        Assert.Equal(Vector3.one, Rating.middleVsRectTransform.localScale);  // the duel's animation is over
        RunUntil(() => Votes.Length == 3);
        // Every vote was for the left entry, so the winners are each pair's entryOne, in pair
        // order.
        Assert.Equal(Integration.instance.duel.duelPairList.Select(p => p.entryOne.save_id), Votes.Select(v => v.winner_save_id.Value));
        Assert.Equal(sc + GameServer.Server.RatingRewardSc, Player.auth.sc);

        Rating.RewardOk();
        RunUntil(() => ScreenManager.instance.currentState == ScreenManager.State.MapView);
        RunUntil(() => GlobalManager.instance.softCurrencyText.text == (sc + GameServer.Server.RatingRewardSc).ToString());
        Assert.Contains(("RateReward", "normalReward", "reward", 1L), Analytics.Events);
    }

    [Fact]
    public void OnlyTheLastDuelIsMarkedLastAndPays()
    {
        OpenRating();
        int sc = Player.auth.sc;
        DuelPair first = Integration.instance.duel.duelPairList[0];
        // The first vote goes right, so its winner is entryTwo and its loser entryOne; neither of
        // the first two votes is marked last, and no reward is paid yet.
        Vote(false, true);
        RunUntil(() => Votes.Length == 2);
        Assert.Equal(new[] { false, false }, Votes.Select(v => v.is_last));
        Assert.Equal(first.entryTwo.save_id, Votes[0].winner_save_id);
        Assert.Equal(first.entryOne.save_id, Votes[0].loser_save_id);
        Assert.Equal(sc, Player.auth.sc);
        Assert.False(Rating.rewardPopUp.activeSelf);

        // Only the third vote carries is_last, and only then is the reward credited.
        Vote(true);
        RunUntil(() => Votes.Length == 3);
        Assert.True(Votes[2].is_last);
        Assert.Equal(sc + GameServer.Server.RatingRewardSc, Player.auth.sc);
    }

    [Fact]
    public void TripleRewardWithoutAnAdShowsTheVideoInfo()
    {
        OpenRating();
        int sc = Player.auth.sc;
        Vote(true, true, true);
        RunUntil(() => Rating.rewardPopUp.activeSelf);

        // With no ad to show, asking for the triple reward opens the video info pop-up and leaves
        // ratingBoost off; the balance stays at the single reward.
        Rating.ClaimTripleRewards();
        Assert.True(GlobalManager.instance.videoBoostInfoPopUp.activeSelf);
        Assert.False(HyprMediateManager.instance.ratingBoost);
        Assert.Contains(("RateReward", "tripleReward", "reward", 1L), Analytics.Events);
        Assert.Equal(sc + GameServer.Server.RatingRewardSc, Player.auth.sc);
    }

    [Fact]
    public void TheBoostButtonCountsDownTheServersBoost()
    {
        StartGame();
        // The work view is switched on before its InitWrapper is called.
        ScreenManager.instance.workView.gameObject.SetActive(true);
        Engine.Step();
        ChallengeViewNew work = ChallengeViewNew.instance;
        work.InitWrapper();
        RunUntil(() => ScreenManager.instance.currentState == ScreenManager.State.WorkView && !SpriteParser.instance.loadingScreen.activeSelf);

        work.ShowBoostPopUp();
        Assert.True(work.boostPopUp.activeSelf);
        Assert.Contains("BoostPopup", Analytics.Screens);

        Player.auth.boost = 90;  // the ad was watched: the server holds the boost
        work.StartCoroutine(work.StartBoostTimer());
        // 90 seconds of boost read 01:30, and the button is disabled while it runs; after 30
        // seconds the timer reads 01:00.
        RunUntil(() => work.boostTimer.text == "01:30");
        Assert.False(work.boostButton.enabled);
        Engine.RunFor(30);
        Assert.Equal("01:00", work.boostTimer.text);
        // The remaining 60 seconds run out within the bound of 70, after which the label goes back
        // to Boost and the button is enabled again.
        RunUntil(() => work.boostTimer.text == "Boost", 70);
        Assert.True(work.boostButton.enabled);
    }

    [Fact]
    public void TheSecondMapAdStartsAFiveMinuteTimerThatOutlivesARestart()
    {
        StartGame();
        // The first ad press does not start the timer; the second one does.
        MapView.instance.PressAd();
        Assert.False(MapView.instance.mapBoostTimer.activeSelf);
        MapView.instance.PressAd();
        Assert.True(MapView.instance.mapBoostTimer.activeSelf);
        Engine.RunFor(1.05f);
        // Five minutes is 300 seconds; after 1.05 seconds, 298.95 are left, and the timer shows
        // 04:58.
        Assert.Equal("04:58", MapView.instance.mapBoostTimerText.text);

        StartGame();  // the game started again: arriving at the map picks the timer up; so does coming back to it
        Assert.True(MapView.instance.mapBoostTimer.activeSelf);
        Assert.StartsWith("04:5", MapView.instance.mapBoostTimerText.text);
        ScreenManager.instance.ShowTopListView();
        Engine.RunFor(1);
        ScreenManager.instance.ShowMapView();
        Engine.Step();
        Assert.True(MapView.instance.mapBoostTimer.activeSelf);
        Assert.StartsWith("04:5", MapView.instance.mapBoostTimerText.text);
        // The bound of 310 covers what is left of the 300 seconds, after which the timer hides
        // itself.
        RunUntil(() => !MapView.instance.mapBoostTimer.activeSelf, 310);
    }

    [Fact]
    public void BoostTimersReopenAfterFiveMinutes()
    {
        StartGame();
        // The start time is stored as a DateTime.ToBinary string; one set 301 seconds ago is
        // already past five minutes.
        PlayerPrefs.SetInt("shopBoostWatched", 0);
        PlayerPrefs.SetString("shopBoostTimerStarted", DateTime.Now.AddSeconds(-301).ToBinary().ToString());
        MapView.instance.mapBoostTimer.SetActive(true);
        MapView.instance.CheckBoostTimer();
        Assert.False(MapView.instance.mapBoostTimer.activeSelf);
        // An expired map timer is hidden, and shopBoostWatched becomes 2.
        Assert.Equal(2, PlayerPrefs.GetInt("shopBoostWatched"));

        ShopItemsView shop = ScreenManager.instance.shopItemsView.GetComponent<ShopItemsView>();
        // A start 100 seconds ago is still within five minutes, so the shop timer shows and counts
        // down.
        PlayerPrefs.SetString("shopBoostTimerStarted", DateTime.Now.AddSeconds(-100).ToBinary().ToString());
        shop.CheckShopBoostTimer();
        Assert.True(shop.shopBoostTimer.activeSelf);
        Assert.StartsWith("03:1", shop.shopBoostTimerText.text);
        shop.shopBoostTimer.SetActive(false);
        // At 301 seconds the shop check hides its timer as well.
        PlayerPrefs.SetString("shopBoostTimerStarted", DateTime.Now.AddSeconds(-301).ToBinary().ToString());
        shop.CheckShopBoostTimer();
        Assert.False(shop.shopBoostTimer.activeSelf);
    }
}
