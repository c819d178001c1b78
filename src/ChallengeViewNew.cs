/*
 * Drives the challenge list screen: it fetches open challenges through Integration, fills a fixed
 * pool of twelve child rows, and sizes the scroll content to fit them. It also runs the
 * second-by-second countdowns for the daily task, the boost and the challenge details page, each
 * stopping when userInChallengeView turns false. A details page shows one challenge; when the
 * challenge has no doll, the player picks one from a grid of available dolls, and a modified copy
 * of the challenge is built with that doll. Starting a challenge or quest checks energy, wraps the
 * data in a ChallengeInfo or QuestInfo copy that records whether boost was active, and hands it to
 * DesignView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.Networking;
using Pathfinding.Serialization.JsonFx;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class ChallengeViewNew : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the last instance awakened; other scripts and this class reach the view
    /// through it.
    /// </summary>
    public static ChallengeViewNew instance;


    public Transform challengesParent;
    public GameObject challengePrefab;
    public ScrollRect scroll;
    public Sprite bossLadyImage;
    public Text dailyTaskText;
    public Button dailyTaskButton;
    public Sprite challengeLockedTexture;
    /// <summary>
    /// Gate shared by every countdown coroutine here; when it is false, each loop exits on its next
    /// check.
    /// </summary>
    private bool userInChallengeView;
    public GameObject lockedDollPopUp;
    public Text lockedDollPopUpText;
    public GameObject noEnergyPopUp;
    public Text noEnergyTimer;

    [Header("Daily Task")]
    public GameObject dailyTaskOpen;
    public GameObject dailyTaskClosed;
    public Text dailyTaskTimer;
    public Text dailyTaskTextOpen;
    public Text dailyTaskTextClosed;

    public GameObject dailyTaskPopUp;
    public GameObject dailyTaskWhiteBackground;
    public Text dailyTaskDescriptionPopUp;
    public Text dailyTaskScRewardPopUp;
    public Text dailyTaskEnergyPopUp;
    public Text dailyTaskExpText;
    public Button dailyTaskGoButton;
    public Image dailyTaskAnnaImage;
    public RectTransform phoneRect;

    [Header("Boost")]
    public Text boostTimer;
    public Button boostButton;
    public GameObject boostPopUp;
    public GameObject boostPopUpAfter;
    public GameObject doubleYourRewardsText;
    public GameObject afterEnergyBoostPopUp;

    [Space(.5f)]
    //details page 
    [Header("Details Page")]
    public GameObject detailsPage;
    public Text detailsDescription;
    public Text detailsTimer;
    public Text detailsModelName;
    public Image detailsHeadImage;
    public Text detailsSoftC;
    public Text detailsEnergyOff;
    public Button startChallengeButton;

    //available dolls popUp
    public GameObject availableModelsPopUpObject;
    public GameObject availableModelPrefab;
    public Transform availableModelsParent;
    public List<GameObject> availableModelsObjects = new List<GameObject>();
    public GameObject chooseModelOff, chooseModelOn;
    public Text goldenRateSc, goldenRateHc, silverRateHc, bronzeRateSc;
    /// <summary>
    /// Filled in Start from the first twelve children of challengesParent; InitializeChallengeView
    /// reuses these rows instead of instantiating new ones.
    /// </summary>
    public GameObject[] challengesPooled;

    //This is just a flag so we dont repeat creation of gameobjects if the player opens the popUp again for the same challenge. 
    public bool availableModelsLoaded;
    public Text detailsExpText;
    
    /// <summary>
    /// True while a BoostTimer coroutine is counting, so InitializeChallengeView does not start a
    /// second one over the same label.
    /// </summary>
    public bool boostOn;
    public bool challengeFromAvatar;

    public Text chooseYourModelText;
    public GameObject arrow1, arrow2;

    [Header("Model Details")]
    public GameObject modelInfoPopUp;
    public Text modelName, modelTitle;
    public Image modelImage, modelCountry;

    //socials
    public Button instagramButton, facebookButton, twitterButton, blogButton, youtubeButton, spotifyButton;

    public Button goButton, backButton;
    [Header("CanvasGroups")]
    //These canvas groups are set to 0 alpha while the player picks a model for a boss challenge,
    //and set back to full alpha when the challenge view is opened again.
    public CanvasGroup[] disableWhenPickingVloggers;
    public CanvasGroup challengeRectCanvasGroup;


    public IEnumerator boostTimerRoutine;
    /// <summary>
    /// Holds the details page countdown so ShowDetailsPageAsChallenge can stop it before starting
    /// another.
    /// </summary>
    IEnumerator challengeTimerRoutine;
    public ScrollRect modelsScroll;

    /// <summary>
    /// Runs before any Start, so other scripts can use instance from their own Start methods.
    /// </summary>
    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// challengesParent must have at least twelve children, or GetChild throws here.
    /// </summary>
    void Start()
    {
        challengesPooled = new GameObject[12];
        for (int i = 0; i < challengesPooled.Length; i++)
        {
            challengesPooled[i] = challengesParent.GetChild(i).gameObject;
            

        }
    }
    /// <summary>
    /// Toggles only the Button components, so the objects stay visible while taps are ignored.
    /// </summary>
    public void ActivateBoostAndInvitationButtons(bool state)
    {
        boostButton.enabled = state;
        dailyTaskButton.enabled = state;
    }
    public void UserInChallengeView(bool inView)
    {
        userInChallengeView = inView;
    }
    /// <summary>
    /// The flag is raised before the fetch so that timers started during initialization keep
    /// running.
    /// </summary>
    public void InitWrapper()
    {
        userInChallengeView = true;
        StartCoroutine(GetChallenges());
        ActivateChallengeViewCanvasGroups();
    }

    /// <summary>
    /// Clears the previous list before the fetch, shows the loading screen while Integration fills
    /// openChallengeList, then builds the view from the result.
    /// </summary>
    public IEnumerator GetChallenges()
    {
        Integration.instance.openChallengeList.Clear();
        SpriteParser.instance.loadingScreen.SetActive(true);
        yield return StartCoroutine(Integration.instance.GetChallenges());
        SpriteParser.instance.loadingScreen.SetActive(false);
        InitializeChallengeView();
        //hack, the challenges alpha was remaining as 0 after we would return from the backButton from the challengesDetails
        ScreenManager.instance.ShowWorkView();
        // Outside the first playthrough, the first row's Animator is stopped and its scale is set
        // to one, so it is shown at full size without animating.
        if (!GlobalManager.instance.firstPlayThrough)
        {
            instance.challengesParent.transform.GetChild(0).GetComponent<Animator>().enabled = false;
            instance.challengesParent.transform.GetChild(0).GetComponent<RectTransform>().localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Resets the pop-ups, sets up the daily task button in either its closed or open state, fills
    /// the pooled rows, hides unused ones, handles the boost state and resizes the scroll content.
    /// </summary>
    void InitializeChallengeView()
    {
        dailyTaskWhiteBackground.SetActive(false);
        detailsPage.SetActive(false);

        int itemCount = Integration.instance.openChallengeList.Count;
        Auth authObject = GlobalManager.instance.userAuth;

        // A positive next_quest is the number of seconds until the next quest opens, so the button
        // shows the closed state, counts down, and has its listeners removed so tapping does
        // nothing.
        if (authObject.next_quest > 0)
        {
            dailyTaskClosed.SetActive(true);
            dailyTaskOpen.SetActive(false);
            StartCoroutine(DailyTaskTimer(GlobalManager.instance.userAuth));
            dailyTaskButton.onClick.RemoveAllListeners();

        }

        else
        {

            // Reading the nested reward makes a missing dailyTask or rewards throw here; the
            // exception is printed, and the open button is not set up.
            try
            {
                int test = GlobalManager.instance.dailyTask.rewards.sc;
                OpenDailyTaskButton();
            }
            catch (System.NullReferenceException e)
            {
                MonoBehaviour.print(e);
            }

        }

        //initialize pooled challenges
        for (int i = 0; i < itemCount; i++)
        {
            // Rows 0 through itemCount-1 receive the challenges in list order.
            var child = challengesPooled[i];
            var info = child.GetComponent<ChallengeInfo>();
            info.InitializeChallenge(Integration.instance.openChallengeList[i]);





        }
        //deactivate remaining challenges
        int countToDeactivate = 12 - itemCount;

        for (int i = (challengesPooled.Length - 1); i > ((challengesPooled.Length - 1) - countToDeactivate); i--)
        {
            challengesPooled[i].SetActive(false);
        }


        // boost holds the remaining boost seconds; while it is positive the button is disabled and
        // a countdown starts unless one is already running.
        if (GlobalManager.instance.userAuth.boost > 0)
        {
            boostButton.enabled = false;
            if (!boostOn)
            {
                StartCoroutine(BoostTimer(GlobalManager.instance.userAuth));
            }
        }

        else
        {
            boostTimer.text = "Boost";
            boostButton.enabled = true;
        }

        // Resizes the content before resetting normalizedPosition to (0, 1), which scrolls to the
        // top of the list.
        CalculateScrollRectHeight(itemCount);
        scroll.normalizedPosition = new Vector2(0, 1);

        // An energy level below 6 opens the no-energy pop-up as soon as the view is built.
        if (authObject.energy.level < 6)
        {
            noEnergyPopUp.SetActive(true);
        }
    }

    public void DailyTaskWrapper()
    {
        ShowDailyTask(GlobalManager.instance.dailyTask);
    }

    /// <summary>
    /// Shows the invitation pop-up for a quest and wires its go button according to the player's
    /// current energy.
    /// </summary>
    public void ShowDailyTask(Quest quest)
    {

        // If quest or its rewards is null, the access throws, the exception is printed and the
        // pop-up stays closed.
        try
        {
            int test = quest.rewards.sc;
        }

        catch (System.NullReferenceException e)
        {
            MonoBehaviour.print(e);
            return;
        }



        GlobalManager.instance.notificationsAndInvitationDarkBackground.SetActive(true);
        ScreenManager.instance.googleAnalytics.LogScreen("InvitationPopup");
        dailyTaskPopUp.SetActive(true);
        // The pop-up starts at zero scale and is tweened to full size over 0.6 seconds with an
        // OutBack ease, so it slightly overshoots before settling.
        dailyTaskPopUp.GetComponent<RectTransform>().localScale = Vector3.zero;

        dailyTaskPopUp.GetComponent<RectTransform>().DOScale(Vector3.one, .6f).SetEase(Ease.OutBack);

        dailyTaskDescriptionPopUp.text = quest.description;
        dailyTaskScRewardPopUp.text = quest.rewards.sc.ToString();
        dailyTaskEnergyPopUp.text = string.Format(@"-" + quest.price.energy.ToString());
        
        dailyTaskExpText.text= quest.rewards.exp.ToString();

        // Old listeners are removed first, since the pop-up is reused for each quest shown.
        dailyTaskGoButton.onClick.RemoveAllListeners();
        // Without enough energy the go button only opens the no-energy pop-up. Otherwise it gets
        // two listeners, which start the quest and then hide the pop-up.
        if (GlobalManager.instance.userAuth.energy.level < quest.price.energy)
        {
            dailyTaskGoButton.onClick.AddListener(() =>
            {
                noEnergyPopUp.SetActive(true);
            });
        }

        else
        {
            dailyTaskGoButton.onClick.AddListener(() =>
            {
                CheckIfBoostedQuestAndGo(quest);

            });
            dailyTaskGoButton.onClick.AddListener(() =>
            {
                dailyTaskPopUp.SetActive(false);

            });
        }


    }

    /// <summary>
    /// Wraps the quest in a new QuestInfo that records whether boost seconds remain, then starts
    /// DesignView initialization; unlike the challenge path, it does not switch screens itself.
    /// </summary>
    public void CheckIfBoostedQuestAndGo(Quest quest)
    {
        if (GlobalManager.instance.userAuth.boost > 0)
        {

            QuestInfo copyChallengeInfo = new QuestInfo(quest);
            copyChallengeInfo.boostWasOnWhenEntering = true;

            StartCoroutine(DesignView.instance.InitializeDesign(copyChallengeInfo));
        }
        else
        {
            QuestInfo copyChallengeInfo = new QuestInfo(quest);
            copyChallengeInfo.boostWasOnWhenEntering = false; ;

            StartCoroutine(DesignView.instance.InitializeDesign(copyChallengeInfo));
        }

    }

    /// <summary>
    /// Sets the content height to rows times (minHeight plus spacing), adding spacing only when it
    /// is positive. Example: minHeight 200, spacing 10 and 5 rows give 1050.
    /// </summary>
    public void CalculateScrollRectHeight(int items)
    {
        Vector2 rectSize = challengesParent.GetComponent<RectTransform>().sizeDelta;
        rectSize.y = 0;

        float challengeElementHeight = challengePrefab.GetComponent<LayoutElement>().minHeight;

        int amountOfChallengesToDisplay = items;
        float heightDisplayedChallenges = challengeElementHeight * amountOfChallengesToDisplay;
        if (challengesParent.GetComponent<VerticalLayoutGroup>().spacing > 0)
        {
            heightDisplayedChallenges += (amountOfChallengesToDisplay * challengesParent.GetComponent<VerticalLayoutGroup>().spacing);
        }



        rectSize.y = heightDisplayedChallenges;


        challengesParent.GetComponent<RectTransform>().sizeDelta = rectSize;

    }

    /// <summary>
    /// With six or fewer dolls, the grid is stretched over its parent and scrolling is turned off.
    /// With more, the width is set from the doll count.
    /// </summary>
    public void CalculateAvailableModelsRectSize()
    {
        Vector2 rectSize = availableModelsParent.GetComponent<RectTransform>().sizeDelta;
        float childSizeX = availableModelsParent.GetComponent<GridLayoutGroup>().cellSize.x + availableModelsParent.GetComponent<GridLayoutGroup>().spacing.x;

        if (Integration.instance.availableDolls.Count <= 6)
        {
            availableModelsParent.GetComponent<RectTransform>().anchorMin = Vector2.zero;
            availableModelsParent.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);

            modelsScroll.enabled = false;
        }
        else
        {
            modelsScroll.enabled = true;
            int items = Integration.instance.availableDolls.Count;

            // Width is the cell step times the count, halved, plus 50. Example: cell 150, spacing
            // 10 and 9 dolls give 160 × 9 / 2 + 50 = 770.
            float rectXSize = childSizeX * items / 2;

            rectXSize += 50;
            rectSize.x = rectXSize;

            availableModelsParent.GetComponent<RectTransform>().sizeDelta = rectSize;
        }

    }
    /// <summary>
    /// Counts down a row's state_time_left once a second, writing mm:ss below an hour and hh:mm:ss
    /// from an hour up. Example: 125 seconds shows 02:05 and 3725 shows 01:02:05.
    /// </summary>
    public IEnumerator ChallengeTimer(ChallengeInfo info)
    {
        int secondsToOpen = info.challengeObject.state_time_left;

        int maxSeconds = info.challengeObject.state_time_max;
        float ratio = 0;



        TimeSpan firstSpan = TimeSpan.FromSeconds(secondsToOpen);
        if (firstSpan.Hours == 0)
        {
            info.challengeTimer.text = string.Format("{0:D2}:{1:D2}", firstSpan.Minutes, (firstSpan.Seconds));
        }
        else info.challengeTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", firstSpan.Hours, firstSpan.Minutes, (firstSpan.Seconds));
        // The loop ends when the player leaves the view or the count reaches zero; the in-loop
        // break covers the last tick.
        while (userInChallengeView && secondsToOpen > 0)
        {
            yield return new WaitForSeconds(1);
            secondsToOpen--;

            ratio = (float)secondsToOpen / (float)maxSeconds;


            TimeSpan span = TimeSpan.FromSeconds(secondsToOpen);
            if (span.Hours == 0)
            {
                info.challengeTimer.text = string.Format("{0:D2}:{1:D2}", span.Minutes, (span.Seconds));
            }
            else info.challengeTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, (span.Seconds));


            if (secondsToOpen < 1)
            {
                break;
            }

        }
    }

    /// <summary>
    /// Same countdown as ChallengeTimer, but it writes to the single detailsTimer label on the
    /// details page.
    /// </summary>
    public IEnumerator ChallengeTimerDetailsPage(Challenge info)
    {
        int secondsToOpen = info.state_time_left;

        TimeSpan firstSpan = TimeSpan.FromSeconds(secondsToOpen);
        if (firstSpan.Hours == 0)
        {
            detailsTimer.text = string.Format("{0:D2}:{1:D2}", firstSpan.Minutes, (firstSpan.Seconds));
        }
        else detailsTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", firstSpan.Hours, firstSpan.Minutes, (firstSpan.Seconds));
        int maxSeconds = info.state_time_max;
        float ratio = 0;
        while (userInChallengeView && secondsToOpen > 0)
        {
            yield return new WaitForSeconds(1);
            secondsToOpen--;

            ratio = (float)secondsToOpen / (float)maxSeconds;


            TimeSpan span = TimeSpan.FromSeconds(secondsToOpen);
            if (span.Hours == 0)
            {
                detailsTimer.text = string.Format("{0:D2}:{1:D2}", span.Minutes, (span.Seconds));
            }
            else detailsTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, (span.Seconds));

            if (secondsToOpen < 1)
            {
                break;
            }

        }
    }

    /// <summary>
    /// Counts down next_quest on the closed daily task button.
    /// </summary>
    public IEnumerator DailyTaskTimer(Auth auth)
    {
        int secondsToOpen = auth.next_quest;
        TimeSpan firstSpan = TimeSpan.FromSeconds(secondsToOpen);
        if (firstSpan.Hours == 0)
        {
            dailyTaskTimer.text = string.Format("{0:D2}:{1:D2}", firstSpan.Minutes, (firstSpan.Seconds));
        }
        else dailyTaskTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", firstSpan.Hours, firstSpan.Minutes, (firstSpan.Seconds));
        while (userInChallengeView && secondsToOpen > 0)
        {
            yield return new WaitForSeconds(1);
            secondsToOpen--;
            TimeSpan span = TimeSpan.FromSeconds(secondsToOpen);
            if (span.Hours == 0)
            {
                dailyTaskTimer.text = string.Format("{0:D2}:{1:D2}", span.Minutes, (span.Seconds));
            }
            else dailyTaskTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, (span.Seconds));

            // When the count reaches zero, the button switches to its open state, which may also
            // pop up the invitation.
            if (secondsToOpen < 1)
            {
                OpenDailyTaskButton();
                break;
            }

        }
    }

    /// <summary>
    /// The 0.3 second wait runs before the stats are refreshed through Integration, so the
    /// countdown starts from the updated boost value.
    /// </summary>
    public IEnumerator StartBoostTimer()
    {
        yield return new WaitForSeconds(0.3f);
        yield return StartCoroutine(Integration.instance.GetStats());
        print(GlobalManager.instance.userAuth.boost + " Boost");
        StartCoroutine(BoostTimer(GlobalManager.instance.userAuth));
    }
    /// <summary>
    /// Disables the boost button and shows the remaining boost time. When the count ends, the label
    /// reverts to "Boost" and the button is enabled again.
    /// </summary>
    public IEnumerator BoostTimer(Auth auth)
    {
        boostOn = true;
        boostButton.enabled = false;
        int secondsToOpen = auth.boost;
        TimeSpan firstSpan = TimeSpan.FromSeconds(secondsToOpen);
        if (firstSpan.Hours == 0)
        {
            boostTimer.text = string.Format("{0:D2}:{1:D2}", firstSpan.Minutes, (firstSpan.Seconds));
        }
        else boostTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", firstSpan.Hours, firstSpan.Minutes, (firstSpan.Seconds));
        while (userInChallengeView && secondsToOpen > 0)
        {
            yield return new WaitForSeconds(1);
            secondsToOpen--;
            TimeSpan span = TimeSpan.FromSeconds(secondsToOpen);
            if (span.Hours == 0)
            {
                boostTimer.text = string.Format("{0:D2}:{1:D2}", span.Minutes, (span.Seconds));
            }
            else boostTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, (span.Seconds));

            if (secondsToOpen < 1)
            {
                boostTimer.text = "Boost";
                boostButton.enabled = true;
                boostOn = false;
            }

        }
        // Also cleared when the loop exits early because the player left the view, so the next
        // initialization starts a new timer.
        boostOn = false;
    }

    /// <summary>
    /// This is a special occasion, since we still don't have a flag of if a given vlogger is a challenge or a quest, so we
    /// show the details page for a given challenge depending where we clicked on, on availableModels or on mainView.
    /// </summary>
    /// <param name="challenge"> challenge we want to show details page of</param>
    public void ShowDetailsPageAsChallenge(Challenge challenge)
    {
        // Hides the challenge list behind the details page; ActivateChallengeViewCanvasGroups
        // restores only the groups in disableWhenPickingVloggers.
        challengeRectCanvasGroup.alpha = 0f;
        detailsPage.SetActive(true);
        dailyTaskWhiteBackground.SetActive(true);
        goButton.gameObject.SetActive(false);
        backButton.gameObject.SetActive(true);
        modelInfoPopUp.SetActive(false);

        detailsDescription.text = challenge.description;
        detailsEnergyOff.text = "-" + challenge.price.energy.ToString();
        detailsSoftC.text = challenge.rewards.sc.ToString();
        detailsExpText.text = challenge.rewards.exp.ToString();



        // Only one details countdown may write to detailsTimer, so the previous one is stopped
        // before the new one starts.
        if (challengeTimerRoutine != null)
        {
            StopCoroutine(challengeTimerRoutine);
        }

        challengeTimerRoutine = (ChallengeTimerDetailsPage(challenge));
        StartCoroutine(challengeTimerRoutine);

        //IF DOLL INFO IS NULL IS BOSS CHALLENGE
        if (challenge.doll != null)
        {
            StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(challenge.doll.img_head_circular, detailsHeadImage));
            startChallengeButton.onClick.RemoveAllListeners();
            ChallengeInfo copyChallengeinfo = new ChallengeInfo(challenge);
            startChallengeButton.onClick.AddListener(() =>
            {
                ChallengeViewGoButtonWrapper(challenge);
            });
            chooseModelOff.SetActive(true);
            chooseModelOn.SetActive(false);
            detailsModelName.text = challenge.doll.doll_name;
        }

        else
        {
            // During a boss pick, these groups are made transparent, and the doll grid and the
            // boss image are shown instead.
            for (int i = 0; i < disableWhenPickingVloggers.Length; i++)
            {
                disableWhenPickingVloggers[i].alpha = 0;
            }
            detailsHeadImage.sprite = ChallengeViewNew.instance.bossLadyImage;
            chooseModelOn.SetActive(true);
            chooseModelOff.SetActive(false);
            CalculateAvailableModelsRectSize();
            ShowAvailableDollsPopUp(challenge);
            detailsModelName.text = "Boss";
            // The boss tutorial runs once, while the PlayerPrefs key is absent, and never during
            // the first playthrough.
            if (!PlayerPrefs.HasKey("bossChallengeExplained") && !GlobalManager.instance.firstPlayThrough)
            {
                HelperManager.instance.TutorialFirstTimeBossChallenge();
            }
        }

        // Fills the reward-rate labels from rewards_rate tiers a, b and c.
        goldenRateHc.text = challenge.rewards_rate.a.hc.ToString();
        goldenRateSc.text = challenge.rewards_rate.a.sc.ToString();
        silverRateHc.text = challenge.rewards_rate.b.hc.ToString();
        bronzeRateSc.text = challenge.rewards_rate.c.sc.ToString();

        if (GlobalManager.instance.firstPlayThrough)
        {
            HelperManager.instance.TutorialEightStep();

        }


    }

    public void ActivateChallengeViewCanvasGroups()
    {
        for (int i = 0; i < disableWhenPickingVloggers.Length; i++)
        {
            disableWhenPickingVloggers[i].alpha = 1f;
        }
    }

   
    public void ShowBoostPopUp()
    {
        ScreenManager.instance.googleAnalytics.LogScreen("BoostPopup");
        boostPopUp.SetActive(true);
        dailyTaskWhiteBackground.SetActive(true);
    }


   

    public void RefillEnergyBoost()
    {
        // Sets the manager's flag before the ad check, so it knows the ad is for an energy refill.
        HyprMediateManager.instance.energyBoost = true;
        HyprMediateManager.instance.CheckAdAvailability();
    }

    /// <summary>
    /// Opens the doll grid. The arrows are shown only when there are seven or more dolls, and the
    /// grid is built only once until ClearAvailableModels resets availableModelsLoaded.
    /// </summary>
    public void ShowAvailableDollsPopUp(Challenge chlgInfo)
    {
        availableModelsPopUpObject.SetActive(true);
        SetArrowsActive(true);

        if (Integration.instance.availableDolls.Count < 7)
        {
            SetArrowsActive(false);
        }

        // Each invite listener captures chlgInfo at creation, so the grid must be cleared before
        // it is shown for a different challenge.
        if (!availableModelsLoaded)
        {

            foreach (Doll doll in Integration.instance.availableDolls)
            {

                //create a game object to add to grid object
                GameObject copy = Instantiate(availableModelPrefab);
                copy.transform.SetParent(availableModelsParent, false);

                var info = copy.GetComponent<InvitationObject>();
                // The head image downloads asynchronously into the grid cell; the listener later
                // reads info.modelImage.sprite, whichever sprite is there at the time of the tap.
                StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(doll.img_head_circular, info.modelImage));
                info.modelName.text = doll.doll_name;
                info.Urll = doll.img_doll;
                info.dolli_id = doll.doll_id.Value;
                info.inviteButton.onClick.RemoveAllListeners();
                info.height = doll.height.Value;
                info.doll = doll;
                info.inviteButton.onClick.AddListener(() =>
                {
                    ModifyChallengeWithChosenAvailableModel(chlgInfo, info.dolli_id, info.Urll, info.height, info, info.modelImage.sprite);

                });
                availableModelsObjects.Add(copy);


            }
        }

        availableModelsLoaded = true;
        // Scrolls the grid back to its start on every open.
        modelsScroll.normalizedPosition = Vector2.zero;
    }


    /// <summary>
    /// Destroys each cell's downloaded texture and its GameObject, then asks Unity to unload unused
    /// assets and resets the flag so the next open rebuilds the grid.
    /// </summary>
    public void ClearAvailableModels()
    {
        if (availableModelsObjects.Count > 0)
        {
            for (int i = 0; i < availableModelsObjects.Count; i++)
            {
                // allowDestroyingAssets is true so the texture asset itself is freed, not only a
                // reference to it.
                DestroyImmediate(availableModelsObjects[i].GetComponent<InvitationObject>().modelImage.mainTexture, true);
                Destroy(availableModelsObjects[i]);

            }
            Resources.UnloadUnusedAssets();

            availableModelsObjects.Clear();
        }

        availableModelsLoaded = false;
    }

    /// <summary>
    /// All this madness is because normal challenges have the doll in cahllengeNew.doll, where aailable dolls have it in
    /// doll.doll. So we need to copy all the fields but doll from copa to copy, and assign copy.doll manyually!
    /// </summary>
    /// <param name="info"> we need this value to copy it and assign all the available dolls info to it and not change the original data</param>
    /// <param name="dollId"> id of the doll we chose</param>
    /// <param name="url"> url free for downloading such doll image</param>
    /// <param name="dollHeight">height of vlogger</param>
    /// <param name="doll">doll object</param>
    /// <param name="modelSprite">sprite of the doll we chose to put over the modelImage Image</param>
    public void ModifyChallengeWithChosenAvailableModel(Challenge info, int dollId, string url, int dollHeight, InvitationObject doll, Sprite modelSprite)
    {
        // Switches from the grid to the model info pop-up and shows the go button instead of back.
        SetArrowsActive(false);
        blogButton.gameObject.SetActive(false);
        youtubeButton.gameObject.SetActive(false);
        chooseYourModelText.enabled = false;
        backButton.gameObject.SetActive(false);
        goButton.gameObject.SetActive(true);
        modelInfoPopUp.SetActive(true);
        availableModelsPopUpObject.SetActive(false);

        // The challenge is copied and given a new Doll, so the original challenge from the list
        // keeps its null doll.
        Challenge copyChallenge = new Challenge(info);
        Doll tempDoll = new Doll();
        copyChallenge.doll = tempDoll;

        copyChallenge.doll.doll_id = dollId;
        copyChallenge.doll.img_doll = url;
        copyChallenge.doll.height = dollHeight;

        StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(doll.doll.url_flag, modelCountry));
        modelImage.sprite = modelSprite;
        modelName.text = doll.doll.doll_name;

        modelTitle.text = doll.doll.title;
        //socials
        blogButton.gameObject.SetActive(false);
        instagramButton.gameObject.SetActive(false);
        youtubeButton.gameObject.SetActive(false);



        if (doll.doll.url_blog != null)
        {
            blogButton.gameObject.SetActive(true);
            blogButton.onClick.RemoveAllListeners();
            blogButton.onClick.AddListener(() => { Application.OpenURL(doll.doll.url_blog); });
        }
        if (doll.doll.url_instagram != null)
        {
            instagramButton.gameObject.SetActive(true);
            instagramButton.onClick.RemoveAllListeners();
            instagramButton.onClick.AddListener(() => { Application.OpenURL(doll.doll.url_instagram); });
        }
        if (doll.doll.url_youtube != null)
        {
            youtubeButton.gameObject.SetActive(true);
            youtubeButton.onClick.RemoveAllListeners();
            youtubeButton.onClick.AddListener(() => { Application.OpenURL(doll.doll.url_youtube); });
        }


        ChallengeInfo challengeCopyInfo = new ChallengeInfo(copyChallenge);
        // The chosen doll's id is also written to the challenge stored in GlobalManager.
        GlobalManager.instance.currentlyOnGoingChallengeInfo = challengeCopyInfo;
        GlobalManager.instance.currentlyOnGoingChallengeInfo.doll.doll_id = dollId;
        if (Integration.instance.availableDolls.Count > 0 || Integration.instance.availableDolls != null)
        {
            // Copies the item list from the matching available doll by id into the challenge copy.
            foreach (Doll dolll in Integration.instance.availableDolls)
            {
                if (dolll.doll_id == copyChallenge.doll.doll_id)
                {
                    copyChallenge.doll.items = dolll.items;
                    break;
                }
            }
        }

        // The go button starts the modified copy, not the challenge passed in.
        goButton.onClick.RemoveAllListeners();
        goButton.onClick.AddListener(() => { ChallengeViewGoButtonWrapper(copyChallenge); });
    }

    /// <summary>
    /// Stops with the no-energy pop-up when energy is below the price. Otherwise it wraps the
    /// challenge in a new ChallengeInfo, flags whether boost seconds remain, and starts it.
    /// </summary>
    public void ChallengeViewGoButtonWrapper(Challenge info)
    {
        if (GlobalManager.instance.userAuth.energy.level < info.price.energy)
        {
            noEnergyPopUp.SetActive(true);
            ScreenManager.instance.googleAnalytics.LogScreen("noEnergy");
            return;
        }
        if (GlobalManager.instance.firstPlayThrough)
        {
            HelperManager.instance.DisableHelperAndBubble();
        }
        ChallengeInfo copyChallengeInfo = new ChallengeInfo(info);

        if (GlobalManager.instance.userAuth.boost > 0)
        {
            copyChallengeInfo.boostWasOnWhenEntering = true;
        }

        StartCoroutine(ChallengeViewGoButton(copyChallengeInfo));
    }



    /// <summary>
    /// Waits for DesignView to finish initializing before switching screens, then closes the model
    /// pop-ups behind it.
    /// </summary>
    public IEnumerator ChallengeViewGoButton(ChallengeInfo info)
    {
        yield return StartCoroutine(DesignView.instance.InitializeDesign(info));
        ScreenManager.instance.ShowDesignView();
        modelInfoPopUp.SetActive(false);
        availableModelsPopUpObject.SetActive(false);
    }

    /// <summary>
    /// Switches the daily task button to its open state and rewires it to show the current daily
    /// task.
    /// </summary>
    public void OpenDailyTaskButton()
    {

        dailyTaskOpen.SetActive(true);
        dailyTaskClosed.SetActive(false);
      
        dailyTaskButton.onClick.RemoveAllListeners();
        dailyTaskButton.onClick.AddListener(() =>
        {

            ShowDailyTask(GlobalManager.instance.dailyTask);

        });
        // The invitation opens by itself unless the player turned it off or is in the first
        // playthrough.
        if (!GlobalManager.instance.dontShowInvitationPopUp && !GlobalManager.instance.firstPlayThrough)
        {
            ShowDailyTask(GlobalManager.instance.dailyTask);

        }

        if (!GlobalManager.instance.firstPlayThrough)
        {
            // Shakes the phone icon with a 10 degree punch around z, lasting 3 seconds with
            // vibrato 6 and elasticity 2, repeated 4 times after a 1 second delay.
            phoneRect.DOPunchRotation(new Vector3(0, 0, 10), 3, 6, 2f).SetLoops(4).SetDelay(1);
        }
    }

    public void ShowDollLockedPopUp(string name)
    {
        ScreenManager.instance.googleAnalytics.LogScreen("DollLockedPopUp");
        lockedDollPopUp.SetActive(true);
        // The rich-text color tag highlights the required doll's name in the message.
        lockedDollPopUpText.text = string.Format("You need <color=#5B6BA6FF> {0} </color> to start this challenge", name);


    }


    /// <summary>
    /// Resets the flag when the component is disabled, so the next initialization starts a new
    /// boost countdown.
    /// </summary>
    private void OnDisable()
    {
        boostOn = false;
    }

    /// <summary>
    /// Both grid scroll arrows are always shown or hidden together.
    /// </summary>
    public void SetArrowsActive(bool state)
    {
        arrow1.SetActive(state);
        arrow2.SetActive(state);
    }
}
