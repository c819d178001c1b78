// The notifications inbox, push notifications, the Facebook choice, the daily login check, the
// questionnaire, feedback and coming-soon taps, and the refresh on resume from the background.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
    /// <summary>
    /// PlayerPrefs key holding the Unix seconds of the daily login check.
    /// </summary>
    const string Stamp = "lastDailyAwardRewardedTimeStamp";

    /// <summary>
    /// Visible notification rows, in child order; inactive rows are left out.
    /// </summary>
    NotificationElement[] Rows()
    {
        Transform parent = NotificationsPopUp.instance.notificationsParent;
        return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).GetComponent<NotificationElement>())
            .Where(r => r != null && r.gameObject.activeSelf).ToArray();
    }

    static Questionaire Questionnaire()
    {
        // First scene root that carries a Questionaire; First throws if there is none.
        return SceneBuilder.Roots.Select(r => r.GetComponent<Questionaire>()).First(q => q != null);
    }

    void RunUntilCounters(int sc, int hc)
    {
        // The same counter wait as in the purchase tests, but with a bound of 120.
        RunUntil(() => GlobalManager.instance.softCurrencyText.text == sc.ToString() && GlobalManager.instance.hardCurrencyText.text == hc.ToString(), 120);
    }

    [Fact]
    public void ArrivingAtTheMapListsTheNotificationsAndClaimingCountsTheRewardsUp()
    {
        StartGame();

        Assert.True(ScreenManager.instance.notificationsPopUp.activeSelf);
        Assert.Contains("Welcome to the Fashion House!", Screen());
        // The welcome notification pays 100 cash and 5 diamonds, which is how the 1100 and 25
        // below come about.
        Assert.Contains("100 cash  5 diamonds", Screen());
        Assert.Equal(1100, Player.auth.sc);  // the server credits the rewards as it hands them out
        Assert.Equal(25, Player.auth.hc);
        // The counter still shows 1000, the balance before the reward, until the reward is
        // claimed.
        Assert.Equal("1000", GlobalManager.instance.softCurrencyText.text);

        // Claiming counts the counters up to 1100 and 25; one more second lets the empty pop-up
        // close.
        Rows().Single().claimButton.onClick.Invoke();
        RunUntilCounters(1100, 25);
        Engine.RunFor(1);
        Assert.False(ScreenManager.instance.notificationsPopUp.activeSelf);
        Assert.Empty(Rows());
    }

    [Fact]
    public void WithoutNotificationsThePopUpStaysHiddenAndWithSeveralEachIsARow()
    {
        StartGame();
        // The welcome reward is claimed first, so the inbox starts out empty.
        Rows().Single().claimButton.onClick.Invoke();
        RunUntilCounters(1100, 25);

        // A fetch with nothing in it leaves the pop-up hidden and does not leave the loading
        // screen up either.
        ScreenManager.instance.GetNotificationsWrapper();
        Engine.RunFor(1);
        Assert.False(ScreenManager.instance.notificationsPopUp.activeSelf);
        Assert.False(SpriteParser.instance.loadingScreen.activeSelf);

        Player.notifications.Add(new Notification("news", "First", "a", "", new Reward()));
        Player.notifications.Add(new Notification("news", "Second", "b", "", new Reward { hc = 2 }));
        ScreenManager.instance.GetNotificationsWrapper();
        RunUntil(() => ScreenManager.instance.notificationsPopUp.activeSelf);
        // Rows appear in the order the notifications were queued.
        Assert.Equal(new[] { "First", "Second" }, Rows().Select(r => r.titleText.text));
        // Claiming the second row removes only that row; the pop-up stays open with First.
        Rows()[1].claimButton.onClick.Invoke();
        RunUntilCounters(Player.auth.sc, Player.auth.hc);
        Assert.True(ScreenManager.instance.notificationsPopUp.activeSelf);
        Assert.Equal("First", Rows().Single().titleText.text);
    }

    [Fact]
    public void ClaimingAfterAResumeDoesNotCountTheRewardTwice()
    {
        StartGame();
        GlobalManager.instance.OnApplicationPause(false);  // the stats fetched again already hold the reward
        RunUntilCounters(1100, 25);

        // Twenty seconds after the claim, the counters still read 1100 and 25, so the reward was
        // not added on top again.
        Rows().Single().claimButton.onClick.Invoke();
        Engine.RunFor(20);
        Assert.Equal("1100", GlobalManager.instance.softCurrencyText.text);
        Assert.Equal("25", GlobalManager.instance.hardCurrencyText.text);
    }

    [Fact]
    public void PushServiceShowsTheIdKeepsTheTagAndThePostedNotification()
    {
        StartGame();
        string id = OneSignalManager.instance.id;
        Assert.False(string.IsNullOrEmpty(id));
        // The push service's status text on screen includes its id.
        Assert.Contains("onesignal id: Authorized " + id + " True", Screen());
        Assert.Equal(Integration.instance.userid.ToString(), OneSignal.Tags["user_id"]);

        // A delay of 3600 seconds should put send_after about one hour past now in UTC, so the
        // test allows 59 to 61 minutes.
        OneSignalManager.instance.PostNotification(3600, "results7", "The votes are in!");
        var posted = OneSignal.Notifications.Single();
        Assert.Equal("The votes are in!", ((System.Collections.Generic.Dictionary<string, string>)posted["contents"])["en"]);
        Assert.Equal(new[] { id }, (System.Collections.Generic.List<string>)posted["include_player_ids"]);
        Assert.Equal("results7", posted["collapse_id"]);
        DateTime sendAfter = DateTime.Parse((string)posted["send_after"]);
        Assert.InRange((sendAfter - DateTime.Now.ToUniversalTime()).TotalMinutes, 59, 61);
        Assert.Contains(Screen(), t => t.Contains("Notification posted successful!"));

        // A null collapse id leaves the collapse_id key out of the notification entirely.
        OneSignalManager.instance.PostNotification(60, null, "no collapse");
        Assert.False(OneSignal.Notifications.Last().ContainsKey("collapse_id"));
    }

    [Fact]
    public void FacebookChoiceToKeepThisGameSavesTheLinkAndHidesTheButtons()
    {
        StartGame();
        FacebookManager fb = FacebookManager.instance;
        fb.OpenFbPopUp();
        Assert.True(fb.FbPopUp.activeSelf);
        fb.FbNewGameOrPreviousPopUp.SetActive(true);  // what the (removed) Facebook login would open

        fb.StartPreviousGame();  // no linked account data: nothing happens
        Assert.True(fb.FbNewGameOrPreviousPopUp.activeSelf);
        Assert.False(PlayerPrefs.HasKey("fbConnected"));

        // Choosing a new game closes both pop-ups, hides both Facebook buttons, and saves
        // fbConnected as 1 together with the current user id.
        fb.StartNewGame();
        Assert.False(fb.FbPopUp.activeSelf);
        Assert.False(fb.FbNewGameOrPreviousPopUp.activeSelf);
        Assert.False(fb.FbMapButton.activeSelf);
        Assert.False(fb.FbAvatarButton.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("fbConnected"));
        Assert.Equal(Integration.instance.userid, PlayerPrefs.GetInt("UserID"));

        int userId = Integration.instance.userid;
        StartGame();  // later starts keep the buttons hidden and the same player
        Assert.False(FacebookManager.instance.FbMapButton.activeSelf);
        Assert.False(FacebookManager.instance.FbAvatarButton.activeSelf);
        Assert.Equal(userId, Integration.instance.userid);
    }

    [Fact]
    public void DailyLoginStoresTheServerTimeOnTheFirstStartOnly()
    {
        StartGame();
        // The first start stores a stamp from within the last 30 seconds.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Assert.InRange(long.Parse(PlayerPrefs.GetString(Stamp)), now - 30, now);

        // A later start, 30 hours on: the check reads the stored stamp and the server time, and keeps the stamp.
        string earlier = (now - 30 * 3600).ToString();
        PlayerPrefs.SetString(Stamp, earlier);
        PlayerPrefs.Save();
        // Standard error is captured while the game starts again and is restored in finally, so
        // later tests keep writing to the console.
        TextWriter stderr = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try { StartGame(); } finally { Console.SetError(stderr); }
        Assert.Equal(earlier, PlayerPrefs.GetString(Stamp));
        // The captured log must not contain any exception text.
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void QuestionnaireSendsAgeAndEmailToTheServer()
    {
        StartGame();
        Questionaire q = Questionnaire();
        // Choose912 stores the age group as "9-12".
        q.Choose912();
        q.emailInput.text = "kim@mail.example";
        q.SendQuestionaire();
        RunUntil(() => Player.email != null);
        Assert.Equal("9-12", Player.ageGroup);
        Assert.Equal("kim@mail.example", Player.email);
        Assert.False(q.gameObject.activeSelf);
        // Sending the questionnaire closes it and enables the top bar's home button again.
        Assert.True(GlobalManager.instance.topBarHomebutton.enabled);
    }

    [Fact]
    public void QuestionnaireWithoutAnAtOrAnAgeSendsNothing()
    {
        StartGame();
        Questionaire q = Questionnaire();
        q.notice.enabled = false;  // the scene shows the notice only when the code turns it on
        q.emailInput.text = "kim@mail.example";
        // The first send has a valid email but no age; the second has an age but an email with no
        // @.
        q.SendQuestionaire();  // no age chosen
        q.Choose18();
        q.emailInput.text = "kim.mail.example";
        q.SendQuestionaire();
        Engine.RunFor(1);
        // The notice is turned on, the questionnaire stays open, and neither the email nor the age
        // group is stored.
        Assert.True(q.notice.enabled);
        Assert.True(q.gameObject.activeSelf);
        Assert.Null(Player.email);
        Assert.Null(Player.ageGroup);
    }

    [Fact]
    public void FeedbackComingSoonAndAnalyticsTaps()
    {
        StartGame();
        GlobalManager g = GlobalManager.instance;
        g.ShowFeedbackPopup();
        g.ClickedShop();
        g.ClickedHomeViewDoll();
        g.ClickedWorkViewDoll();
        g.ScPopUpPressed();
        g.HcPopUpPressed();
        g.EnergyPopUpPressed();
        g.HomeButtonClicked();

        Assert.True(g.FeedbackPopup.activeSelf);
        Assert.True(g.homeComingSoonPopUp.activeSelf);
        Assert.True(g.workComingSoonPopUp.activeSelf);
        // Only three of the taps log ComingSoon events, with the labels Shop, HomeDoll and
        // WorkDoll, in that order.
        Assert.Equal(new[] { "Shop", "HomeDoll", "WorkDoll" }, Analytics.Events.Where(e => e.category == "ComingSoon").Select(e => e.label));
        // From Shop on, the screen log also holds the three info pop-ups and the home button,
        // which is logged as MapButtonClicked.
        Assert.Equal(new[] { "Shop", "scInfoPopUp", "hcInfoPopUp", "energyInfoPopUp", "MapButtonClicked" },
            Analytics.Screens.SkipWhile(s => s != "Shop"));
    }

    [Fact]
    public void ResumingOnTheMapFetchesStatsAndNotificationsAgain()
    {
        StartGame();
        // The pop-up is hidden and new cash and a new notification are set up, so the test can
        // show that resuming fetches both again.
        NotificationsPopUp.instance.gameObject.SetActive(false);
        Player.auth.sc += 40;
        Player.notifications.Add(new Notification("news", "While you were away", "", "", new Reward()));

        GlobalManager.instance.OnApplicationPause(false);
        // On the map, resuming brings up the loading screen at once; the notifications and stats
        // then arrive and the loading screen goes away.
        Assert.True(SpriteParser.instance.loadingScreen.activeSelf);
        RunUntil(() => ScreenManager.instance.notificationsPopUp.activeSelf);
        Assert.Contains("While you were away", Screen());
        RunUntilCounters(Player.auth.sc, Player.auth.hc);
        Assert.False(SpriteParser.instance.loadingScreen.activeSelf);
    }

    [Fact]
    public void ResumingElsewhereFetchesStatsOnlyAndNothingHappensDuringAnAd()
    {
        StartGame();
        NotificationsPopUp.instance.gameObject.SetActive(false);
        Player.notifications.Add(new Notification("news", "Later", "", "", new Reward()));

        // With shopBoost set, resuming does nothing: no loading screen, and the 7 added diamonds
        // never reach the counter.
        HyprMediateManager.instance.shopBoost = true;
        Player.auth.hc += 7;
        GlobalManager.instance.OnApplicationPause(false);
        Engine.RunFor(3);
        Assert.False(SpriteParser.instance.loadingScreen.activeSelf);
        Assert.NotEqual(Player.auth.hc.ToString(), GlobalManager.instance.hardCurrencyText.text);
        HyprMediateManager.instance.shopBoost = false;

        // On the shop screen, once the transition is over, resuming refreshes the counters but
        // fetches no notifications, so the queued one is still waiting.
        ShopView.instance.InitShopView();
        RunUntil(() => !ScreenManager.instance.inTransition);
        GlobalManager.instance.OnApplicationPause(false);
        RunUntilCounters(Player.auth.sc, Player.auth.hc);
        Assert.False(ScreenManager.instance.notificationsPopUp.activeSelf);
        Assert.Single(Player.notifications);  // still waiting on the server
    }
}
