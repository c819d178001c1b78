// The challenge list, a challenge's details page with the boss challenge's model picker, the daily
// task popup and the quest board, each ending in the design view.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = ScreenManager.State;

public class ChallengeTests : GameTest
{
    /// <summary>
    /// Read on every access rather than cached, so each test gets the instance from the scene its
    /// own StartGame built.
    /// </summary>
    static ChallengeViewNew Work { get { return ChallengeViewNew.instance; } }

    static State Current { get { return ScreenManager.instance.currentState; } }

    /// <summary>
    /// Returns the ChallengeInfo of the i-th direct child of the list's parent; GetChild throws
    /// when i is past the last child.
    /// </summary>
    static ChallengeInfo Card(int i) { return Work.challengesParent.GetChild(i).GetComponent<ChallengeInfo>(); }

    // A returning player opens the work building (the map's work icon); a change to the server's record of
    // the player is fetched first, as on a resume.
    void OpenWork(Action<GameServer.Player> change = null)
    {
        // Builds the scene as a returning player before any change to the server's record is made.
        StartGame();
        if (change != null)
        {
            // The change is applied to the server's record, so the client sees it only after the
            // fetch below.
            change(Player);
            bool fetched = false;
            // The coroutine runs on the Integration object because a plain method cannot yield;
            // the lambda flips the flag once the fetch has finished.
            Integration.instance.StartCoroutine(Fetch(() => fetched = true));
            // Pumps frames until the fetch completes; the test fails if it takes more than the
            // default 60 seconds.
            RunUntil(() => fetched);
        }
        // The view object is activated before InitWrapper, in the same order the work icon uses.
        GlobalManager.instance.challengeView.SetActive(true);
        Work.InitWrapper();
        RunUntil(() => Current == State.WorkView);
        // One more second of frames runs after the state switch, before the test reads the view.
        Engine.RunFor(1);
    }

    static IEnumerator Fetch(Action done)
    {
        // Yielding on the nested coroutine makes done run only after GetStatsLevels has completed,
        // not when it starts.
        yield return Integration.instance.StartCoroutine(Integration.instance.GetStatsLevels());
        done();
    }

    [Fact]
    public void ChallengeListShowsACardPerChallenge()
    {
        OpenWork();
        var challenges = server.ChallengesFor(Player);
        // Counts the active cards among the first twelve children, so the list must hold at least
        // twelve card slots, and exactly one active card per challenge.
        Assert.Equal(challenges.Count, Enumerable.Range(0, 12).Count(i => Card(i).gameObject.activeSelf));
        for (int i = 0; i < challenges.Count; i++)
        {
            Challenge c = challenges[i].ToObject<Challenge>();
            ChallengeInfo card = Card(i);
            Assert.Equal(c.description, card.challengeDescription.text);
            // The eight texts of each card are compared as one pair of arrays, so a failure shows
            // the whole row; a challenge with no doll expects the label "Boss".
            Assert.Equal(new[] { c.rewards.sc.ToString(), "-5", c.rewards.exp.ToString(), c.doll == null ? "Boss" : c.doll.doll_name, "5", "300", "2", "100" },
                new[] { card.softCReward.text, card.energyOff.text, card.challengeExpText.text, card.modelNameText.text, card.goldenHc.text, card.goldenSc.text, card.silverHc.text, card.bronzeSc.text });
            // The lock overlay is expected exactly when the server state is anything but "open".
            Assert.Equal(c.state != "open", card.lockedChallengeTextures.activeSelf);
        }
        // With the default energy, opening the list leaves the no-energy popup closed.
        Assert.False(Work.noEnergyPopUp.activeSelf);
    }

    [Fact]
    public void LockedChallengeShowsItsLockTimerAndWhoItNeeds()
    {
        server.challenges[2].state = "locked";  // the boss's job, which has no model
        // 3600 seconds gives this challenge an hour of lock time as well.
        server.challenges[2].state_time_left = 3600;
        OpenWork();
        ChallengeInfo beach = Card(3);  // opens an hour after the server started
        Assert.True(beach.lockedChallengeTextures.activeSelf);
        // An hour left, less the seconds spent starting up, shows as mm:ss; the pattern accepts
        // 59:40 through 59:59.
        Assert.Matches(@"^59:[45]\d$", beach.challengeTimer.text);
        string before = beach.challengeTimer.text;
        Engine.RunFor(2);
        // Two seconds of engine time must take exactly two seconds off the shown time; mm:ss
        // parsing also requires the value to stay under an hour.
        Assert.Equal(TimeSpan.ParseExact(before, @"mm\:ss", null) - TimeSpan.FromSeconds(2), TimeSpan.ParseExact(beach.challengeTimer.text, @"mm\:ss", null));

        // Tapping a locked card opens the locked-model popup instead of the details page, and logs
        // a screen to analytics.
        beach.challengeButton.onClick.Invoke();
        Assert.True(Work.lockedDollPopUp.activeSelf);
        Assert.Contains(" Taylor ", Work.lockedDollPopUpText.text);
        Assert.Contains("DollLockedPopUp", Analytics.Screens);
        Assert.False(Work.detailsPage.activeSelf);

        // The same popup text is rewritten for the boss card, so it names the boss rather than the
        // previous model.
        Card(2).challengeButton.onClick.Invoke();
        Assert.Contains(" Boss ", Work.lockedDollPopUpText.text);
    }

    [Fact]
    public void BossChallengeOpensTheDesignViewWithTheChosenModel()
    {
        OpenWork();
        Card(2).challengeButton.onClick.Invoke();  // the boss's job
        Assert.True(Work.detailsPage.activeSelf);
        Assert.Equal("Boss", Work.detailsModelName.text);
        Assert.Equal("300", Work.detailsSoftC.text);
        // The helper's speech bubble explains the boss job; answering it stores a PlayerPrefs
        // flag.
        Assert.StartsWith("I have a job for you!", HelperManager.instance.speechBubbleText.text);
        HelperManager.instance.answerButton.onClick.Invoke();
        Assert.Equal(1, PlayerPrefs.GetInt("bossChallengeExplained"));

        InvitationObject[] models = Work.availableModelsObjects.Select(o => o.GetComponent<InvitationObject>()).ToArray();
        // The picker lists the player's own dolls in the player's order, with each name looked up
        // in the server's doll list.
        Assert.Equal(Player.dolls.Select(id => server.dolls.First(d => d.doll_id == id).doll_name), models.Select(m => m.modelName.text));
        models[0].inviteButton.onClick.Invoke();
        Assert.True(Work.modelInfoPopUp.activeSelf);
        Assert.Equal("Kim", Work.modelName.text);
        Assert.Equal("Reality star", Work.modelTitle.text);
        Assert.True(Work.instagramButton.gameObject.activeSelf);

        // Go leaves the work view for the design view with the chosen model.
        Work.goButton.onClick.Invoke();
        RunUntil(() => Current == State.DesignView);
        Engine.RunFor(1);
        Assert.Equal(2, GlobalManager.instance.currentlyOnGoingChallengeInfo.doll.doll_id);
        // The worn items are compared as sorted id lists because the dictionary's key order is not
        // defined.
        Assert.Equal(server.dolls[1].items.Select(i => i.item_id).OrderBy(id => id), DesignView.instance.itemsOnDollGameObjects.Keys.OrderBy(id => id));
        Assert.False(Work.gameObject.activeSelf);
    }

    [Fact]
    public void EnergyShortOfThePriceOpensTheNoEnergyPopup()
    {
        OpenWork(p => p.energy = 4);
        Assert.True(Work.noEnergyPopUp.activeSelf);  // below 6 it opens with the list
        // Closed by hand so that the next assertion proves the start button opened it again.
        Work.noEnergyPopUp.SetActive(false);

        Card(0).challengeButton.onClick.Invoke();
        // With 4 energy, starting the challenge reopens the popup, logs "noEnergy" and stays in
        // the work view.
        Work.startChallengeButton.onClick.Invoke();
        Engine.RunFor(1);
        Assert.True(Work.noEnergyPopUp.activeSelf);
        Assert.Contains("noEnergy", Analytics.Screens);
        Assert.Equal(State.WorkView, Current);

        Work.noEnergyPopUp.SetActive(false);
        Work.DailyTaskWrapper();  // the daily task costs 3 of the 4
        Work.dailyTaskGoButton.onClick.Invoke();
        RunUntil(() => Current == State.DesignView);
        // The daily task goes through to the design view with no energy popup.
        Assert.False(Work.noEnergyPopUp.activeSelf);
    }

    [Fact]
    public void DailyTaskPopupOpensWithTheListAndGoStartsTheQuest()
    {
        OpenWork();
        Assert.True(Work.dailyTaskPopUp.activeSelf);
        Assert.True(Work.dailyTaskOpen.activeSelf);
        Assert.Equal(new[] { "Party at the club with R.Hanna", "150", "-3", "50" },
            new[] { Work.dailyTaskDescriptionPopUp.text, Work.dailyTaskScRewardPopUp.text, Work.dailyTaskEnergyPopUp.text, Work.dailyTaskExpText.text });
        // The invitation popup is logged to analytics as a screen.
        Assert.Contains("InvitationPopup", Analytics.Screens);

        Work.dailyTaskGoButton.onClick.Invoke();
        RunUntil(() => Current == State.DesignView);
        Assert.False(Work.dailyTaskPopUp.activeSelf);
        // Go starts the server's daily task as the current quest.
        Assert.Equal(server.dailyTask.quest_id, GlobalManager.instance.currentlyOnGoingQuestInfo.quest_id);
    }

    [Fact]
    public void DoneDailyTaskShowsItsTimerInsteadOfThePopup()
    {
        // The next quest is ninety minutes away, so the daily task counts as done.
        OpenWork(p => p.nextQuest = DateTime.UtcNow.AddMinutes(90));
        Assert.True(Work.dailyTaskClosed.activeSelf);
        Assert.False(Work.dailyTaskOpen.activeSelf);
        Assert.False(Work.dailyTaskPopUp.activeSelf);
        // Ninety minutes less the start-up seconds shows as hh:mm:ss between 01:29:40 and
        // 01:29:59.
        Assert.Matches(@"^01:29:[45]\d$", Work.dailyTaskTimer.text);
    }

    [Fact]
    public void QuestBoardShowsTheQuestsAndGoStartsTheSelectedOne()
    {
        StartGame();
        HomeView.instance.InitWrapper();
        RunUntil(() => Current == State.HomeView);
        // One more second after the home view opens, before its quest notes are read.
        Engine.RunFor(1);

        // The odd field name is the view's own; each note is read through its QuestInfo.
        QuestInfo[] notes = HomeView.instance.currentlyDownloadedQuestss.Values.Select(n => n.GetComponent<QuestInfo>()).ToArray();
        Assert.Equal(server.quests.Select(q => q.description), notes.Select(n => n.description));
        // Before any tap, the board shows the first quest's description and rewards.
        Assert.Equal(new[] { "Coffee date with Kim", "30", "100", "0" }, new[] { HomeView.instance.questDescription.text,
            HomeView.instance.xpRewardInfoText.text, HomeView.instance.scRewardInfoText.text, HomeView.instance.hcRewardInfoText.text });

        // Tapping the second note replaces the shown quest, and Go then starts quest 102.
        notes[1].questButton.onClick.Invoke();
        Assert.Equal("Movie premiere", HomeView.instance.questDescription.text);
        HomeView.instance.goToQuestButton.onClick.Invoke();
        RunUntil(() => Current == State.DesignView);
        Assert.Equal(102, GlobalManager.instance.currentlyOnGoingQuestInfo.quest_id);
    }

    [Fact]
    public void LockedQuestShowsWhenItOpens()
    {
        StartGame();
        HomeView.instance.InitWrapper();
        RunUntil(() => Current == State.HomeView);
        QuestInfo birthday = HomeView.instance.currentlyDownloadedQuestss[103].GetComponent<QuestInfo>();
        birthday.questButton.onClick.Invoke();
        // Runs just over a second of frames before the locked panel and its timer are read.
        Engine.RunFor(1.1f);

        Assert.True(HomeView.instance.questDescriptionIfLocked.activeSelf);
        Assert.False(HomeView.instance.questDescriptionIfOpen.activeSelf);
        // The wait until the quest opens is shown in whole minutes.
        Assert.Equal("Quest will open in 29 minutes", HomeView.instance.timerText.text);
        Assert.True(birthday.timer.enabled);
    }
}
