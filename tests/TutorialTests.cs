// The first-launch tutorial, each step reached from where the game reaches it, and the start that
// resumes it from the stage keys.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = ScreenManager.State;

public class TutorialTests : GameTest
{
    static HelperManager Helper { get { return HelperManager.instance; } }

    static State Current { get { return ScreenManager.instance.currentState; } }

    static string Speech
    {
        // The full-text bubble takes precedence when it is active; otherwise the short bubble's
        // text is read.
        get { return Helper.speechBubbleFullText.gameObject.activeSelf ? Helper.speechBubbleFullText.text : Helper.speechBubbleText.text; }
    }

    /// <summary>
    /// The first challenge card in the work list.
    /// </summary>
    static Button FirstCard { get { return ChallengeViewNew.instance.challengesParent.GetChild(0).GetComponent<Button>(); } }

    void Answer()
    {
        Helper.answerButton.onClick.Invoke();
        // Each answer is followed by one engine step so that the next line of speech or the next
        // screen can appear.
        Engine.RunFor(1);
    }

    // Two garments of the first open collection (a shirt, then trousers), submitted and paid for.
    void DressAndSubmit()
    {
        DesignView design = DesignView.instance;
        // This opens the first listed shop that is not the player's own wardrobe and whose button
        // is enabled.
        design.shopListParent.Cast<Transform>().Select(t => t.GetComponent<ShopInListInfo>())
            .First(s => s.gameObject != design.userWardrobe && s.goToShopButton.enabled).goToShopButton.onClick.Invoke();
        foreach (Button category in new[] { design.GetShirtsButton, design.GetPantsButton })
        {
            category.onClick.Invoke();
            Engine.RunFor(1);
            // In each category the first garment at or below the player's level is tapped.
            ItemList.instance.content.Cast<Transform>().Select(t => t.GetComponent<ItemListElement>())
                .First(e => e.itemInfo.level <= GlobalManager.instance.userLevel).itemButton.onClick.Invoke();
        }
        design.submitButton.onClick.Invoke();
        // The design is paid for through the purchase popup, and the test waits for the reward
        // view before going on.
        design.purchaseablePopUp_BuyButton.onClick.Invoke();
        RunUntil(() => Current == State.RewardView);
        Engine.RunFor(1);
    }

    // Taps the loot bag until the rewards are out and the game leaves the reward view.
    void CollectLoot()
    {
        // The loot bag is tapped on each check until the game leaves the reward view.
        RunUntil(() => { RewardView.instance.GetSwag(); return Current != State.RewardView; });
        Engine.RunFor(1);
    }

    [Fact]
    public void NewPlayerWalksTheTutorialToItsEnd()
    {
        StartGame(returning: false);
        Assert.Equal(State.AvatarGeneratorView, Current);

        AvatarGeneratorView.instance.submitButton.onClick.Invoke();
        // This waits until the map is showing and the helper's answer button can be tapped.
        RunUntil(() => Current == State.MapView && Helper.answerButton.gameObject.activeInHierarchy);
        // Each stage of the tutorial writes its own key to the player prefs, and later starts
        // resume from those keys.
        Assert.Equal("avatarCreated", PlayerPrefs.GetString("avatarStage"));

        Answer();
        Assert.StartsWith("Why don't we celebrate your arrival", Speech);
        Assert.True(ChallengeViewNew.instance.dailyTaskPopUp.activeSelf);
        ChallengeViewNew.instance.dailyTaskGoButton.onClick.Invoke();
        RunUntil(() => Current == State.DesignView);
        DressAndSubmit();
        Assert.Equal("You looked fabulous! And you met R.Hanna too. That's awesome!", Speech);
        Assert.Equal("second", PlayerPrefs.GetString("secondStage"));

        CollectLoot();
        Assert.EndsWith("I heard NY Fashion House is hiring", Speech);
        Assert.True(Helper.blackMask.activeSelf);

        GlobalManager.instance.challengeView.SetActive(true);  // the highlighted work icon
        ChallengeViewNew.instance.InitWrapper();
        RunUntil(() => Current == State.WorkView);
        Engine.RunFor(1);
        Assert.StartsWith("This is NY Fashion House's worklist", Speech);
        // The card stays disabled until the helper's line has been answered.
        Assert.False(FirstCard.enabled);
        Answer();
        Assert.EndsWith("Tap the challenge to continue", Speech);
        Assert.True(FirstCard.enabled);
        FirstCard.onClick.Invoke();
        Assert.EndsWith("so you can dress me up for my gala.", Speech);
        Assert.True(ChallengeViewNew.instance.detailsPage.activeSelf);
        ChallengeViewNew.instance.startChallengeButton.onClick.Invoke();
        RunUntil(() => Current == State.DesignView);
        DressAndSubmit();
        Assert.StartsWith("Hmph! I guess that looks okay.", Speech);
        Assert.Equal("third", PlayerPrefs.GetString("thirdStage"));

        CollectLoot();
        Assert.StartsWith("Other stylists can see your designs", Speech);
        Answer();
        Assert.StartsWith("Check out the Fashion Show.", Speech);
        Assert.True(Animations.instance.ratingAnimator.GetComponent<Button>().enabled);

        RatingView.instance.InitWrapper();
        RunUntil(() => Current == State.RatingView);
        // The left heart is tapped until the reward popup appears.
        RunUntil(() => { RatingView.instance.leftHeartButton.onClick.Invoke(); return RatingView.instance.rewardPopUp.activeSelf; });
        RatingView.instance.RewardOk();
        RunUntil(() => Speech.StartsWith("Now you can go do more challenges"));
        Answer();

        Assert.Equal("final", PlayerPrefs.GetString("finalStage"));
        Assert.False(GlobalManager.instance.firstPlayThrough);
        Assert.False(Helper.helper.activeSelf);
        Assert.True(MapView.instance.mapBoostButton.activeSelf);
        // Distinct keeps the order in which each screen first appeared, so steps 1 to 14 must each
        // show up, in that order.
        Assert.Equal(Enumerable.Range(1, 14).Select(i => "Tutorial_" + i), Analytics.Screens.Where(s => s.StartsWith("Tutorial_")).Distinct());
        Assert.Contains(Analytics.Events, e => e.category == "CompletedTutorial");
        // The player has exactly the two designs submitted during the tutorial, in this order.
        Assert.Equal(new[] { 100, 0 }, server.designs.Where(d => d.user_id == Player.auth.user_id).Select(d => d.quest_id));
        // Voting in the fashion show records the player's last vote on the server.
        Assert.Contains(server.votes, v => v.cid == Player.auth.cid && v.is_last);
    }

    [Fact]
    public void AStartResumesTheTutorialAfterTheLastStageKeyWritten()
    {
        // Each entry is a stage key, the value that stage writes, and the tutorial screen a start
        // should resume at.
        var stages = new[] { ("avatarStage", "avatarCreated", "Tutorial_2"), ("secondStage", "second", "Tutorial_5"), ("thirdStage", "third", "Tutorial_10") };
        // The keys are not cleared between passes, so they build up, and each start must resume
        // after the latest key written.
        foreach (var (key, value, step) in stages)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
            // Every pass starts the game again as a new launch, with only the player prefs and the
            // server state carrying over.
            StartGame(returning: false);

            Assert.Equal(step, Analytics.Screens.Last(s => s.StartsWith("Tutorial_")));
            Assert.Equal(State.MapView, Current);
            Assert.True(Helper.helper.activeSelf);
            Assert.True(GlobalManager.instance.firstPlayThrough);
        }
        // After the third stage key, the start resumes at the helper's line about the fashion
        // show.
        Assert.StartsWith("Other stylists can see your designs", Speech);
        // The repeated starts all log in as one server player instead of creating new ones.
        Assert.Single(server.players.Values, p => p.auth.cid == Integration.instance.usercid);
    }
}
