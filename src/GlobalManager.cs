/*
 * Holds the player's session state (currencies, XP and level, energy, the current mission) in a
 * scene singleton reached through instance, and keeps the top-bar texts, XP meter and popups in
 * step with it. Server snapshots arrive through UpdateUserAuth, which stores the Auth, passes its
 * totals to UpdateCurrencies and UpdateXpMeter, and starts or restarts the EnergyTimer coroutine.
 * Reward paths such as GetSwagUpdateTexts and UpdateCurrenciesNotification change the stored
 * totals at once, then let coroutines count the displayed numbers toward them. The
 * animatingCurrencies and animatingLevels flags stop a second animation from starting while one
 * runs. Resuming from pause goes through PauseHandling, which reloads data for whichever screen is
 * active.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


using DG.Tweening;


/// <summary>
/// Global Manager is used as the main communicator tool throughout the game, these methods
/// and everything should be available globally and regardless of the particular state or scene of the game.
/// </summary>
public class GlobalManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so other scripts can only use it after this component has woken; if
    /// several GlobalManagers exist, the last one to wake wins.
    /// </summary>
    public static GlobalManager instance;
    [Header("Particle Systems")]
    public ParticleSystem rewardParticles;
    public ParticleSystem scParticleSystem;
    private ParticleSystem.Particle[] scParticles;
    public GameObject startingPoint;
    public GameObject goalPoint;
    /// <summary>
    /// Replaced with the wardrobe list from each Auth passed to UpdateUserAuth.
    /// </summary>
    public List<int> wardDrobe = new List<int>();



    /// <summary>
    /// Read by ShowPopUpAndRewardsChallenge for the amounts it grants, so it must be set before
    /// that coroutine starts.
    /// </summary>
    public ChallengeInfo currentlyOnGoingChallengeInfo;

    /// <summary>
    /// Read by ShowPopUpAndRewardsQuest in the same way, and must be set before that coroutine
    /// starts.
    /// </summary>
    public QuestInfo currentlyOnGoingQuestInfo;

    public Image avatar;
    public Image xpMeter;
    public Text levelsText;
    /// <summary>
    /// Kept in step with the level shown in levelsText; LevelProgress raises it one step at a time
    /// while the meter wraps.
    /// </summary>
    public int userLevel;

    public Text hardCurrencyText;
    public Text softCurrencyText;
    public Text hardCurrencyIAPText;
    public Text softCurrencyIAPText;

    /// <summary>
    /// The stored totals can run ahead of the on-screen texts while a count-up coroutine is still
    /// running.
    /// </summary>
    public int currentHardCurrency;
    public int currentSoftCurrency;

    public Energy userEnergy;
    public Text userEnergyText;

    public int currentXp;
    public int xpThreshold = 3000;

    public GameObject popUp;

    public GameObject Flash;
    public Animator flashAnim;

    public float tempXp;
    public float amountDisplay;

    public Animator levelTextAnimator;

    /// <summary>
    /// True until the first UpdateCurrencies call, which writes the totals straight to the texts
    /// instead of animating from zero.
    /// </summary>
    private bool firstRun;
    public Text XPTestDebugText;

    /// <summary>
    /// Comming soon Popups
    /// </summary>
    public GameObject shopComingSoonPopUp;

    public GameObject homeComingSoonPopUp;

    public GameObject workComingSoonPopUp;

    public GameObject videoBoostInfoPopUp;

    // Used to change canvas priority!
    public Canvas gameCanvas;

    // Used for Help Tool Tips
    public GameObject darkerBackground;

    // Used to hide the home button when needed
    public Button topBarHomebutton;

    // Boolean for first time user only
    public bool firstPlayThrough;
    public bool secondTimeThrough;

    // Rating Popup
    public GameObject ratingPopUp;

    // LVL Info Popup
    public GameObject lvlInfoPopUp;

    public GameObject FeedbackPopup;

    public Text lvlInfoPopUpText;

    public Auth userAuth;
    public Quest dailyTask;

    public Text energyTimer;

    public GameObject energyPlusNextToTimerIndicator;

    public GameObject challengeView;

    // Bool to know if we should start the timer originally or not!
    private bool firstUserAuth;
    /// <summary>
    /// Holds the running EnergyTimer enumerator so UpdateUserAuth can stop that exact instance
    /// before starting a new one.
    /// </summary>
    private IEnumerator energyTimerRoutine;

    // Coroutine on if we go into pause
    private bool firstTimeFromPause;

    // Bool to control the energy timer
    public bool energyTimerOn;

    public Camera mainCamera;

    /// <summary>
    /// While true, UpdateCurrencies only stores the new totals; CurrencyAnimations writes the
    /// latest stored totals to the texts when it ends.
    /// </summary>
    public bool animatingCurrencies;
    /// <summary>
    /// Set for the whole run of LevelProgress; UpdateXpMeter ignores calls while it is set.
    /// </summary>
    public bool animatingLevels;
    public bool firstPlayThroughWithoutTutorial;


    public GameObject feedBackButton;

    public Button levelIndicatorButton;

    /// <summary>
    /// Both flags are cleared on every PauseHandling pass, so a "later" choice lasts only until the
    /// app is paused or resumed.
    /// </summary>
    public bool dontShowInvitationPopUp;
    public bool dontShowBoostPopUp;

    public GameObject blocker;

    public Button topBar_energyPopUpButton;
    public Button topBar_scIapButton;
    public Button topBar_hcIapButton;

    public bool isCurrentMissionAChallenge;


    [Header("LvLInfoPopUp")]
    public Text lvlProgressText;
    public Image lvlFill;
    [Header("LvlUpPopUp")]
    public Text lvlUpText;
    public GameObject lvlUpPopUp;

    public Text nameOfShopOpened;
    public Image bannerOfShopOpened;

    public Text debugText;

    [Header("Effects")]
    public Effects effectsCanvas;
    public GameObject snowCanvas;
    public GameObject notificationsAndInvitationDarkBackground;



    void Awake()
    {
        // Sets the singleton and arms the first-call flags before any Start or later call can read
        // them.
        instance = this;
        firstRun = true;
        firstUserAuth = true;
        firstTimeFromPause = true;
    }


    /// <summary>
    /// Adds the gained XP to the current XP.
    /// </summary>
    /// <param name="xpGained">Xp gained.</param>
    public void IncreaseXp(int xpGained)
    {
        currentXp += xpGained;
    }

    /// <summary>
    /// Jumps the meter and level text to their values without the stepped fill used by
    /// UpdateXpMeter.
    /// </summary>
    public void UpdateXpMeterWithoutAnimation(float amount, int levels)
    {
        xpMeter.fillAmount = amount;
        levelsText.text = string.Format(levels.ToString(), new object[0]);
        userLevel = levels;
    }

    /// <summary>
    /// Captures the meter's current fill and level before the coroutine starts, so LevelProgress
    /// fills from what is on screen now.
    /// </summary>
    public void UpdateXpMeter(float amount, int levels)
    {
        float oldAmount = xpMeter.fillAmount;
        int oldLevel = userLevel;

        // A call made during a running level animation is dropped, not queued, so the meter shows
        // the earlier target until the next update.
        if (!animatingLevels)
        {
            StartCoroutine(LevelProgress(amount, levels, oldLevel, oldXp: oldAmount));
        }
    }

    /// <summary>
    /// Applies one reward item: currency totals are raised at once, then the texts count up by one
    /// per frame step toward the new total.
    /// </summary>
    public IEnumerator GetSwagUpdateTexts(Swag swag)
    {
      
        WaitForSeconds wait = new WaitForSeconds(0.005f);

        if (swag.type == Swag.SwagType.SoftCurrency)
        {

            // For a value of 0 or less the loop never runs, so the texts are not touched even
            // though the total has changed.
            int amountToAdd = swag.value;
            int displaySc = currentSoftCurrency;
            currentSoftCurrency += swag.value;

            while (amountToAdd > 0)
            {
                displaySc++;
                amountToAdd--;
                softCurrencyText.text = displaySc.ToString();
                softCurrencyIAPText.text = displaySc.ToString();

                yield return wait;
            }
        }
        else if (swag.type == Swag.SwagType.HardCurrency)
        {

            int amountToAdd = swag.value;

            int displaySc = currentHardCurrency;
            currentHardCurrency += swag.value;
            while (amountToAdd > 0)
            {
                displaySc++;
                amountToAdd--;
                hardCurrencyText.text = displaySc.ToString();
                hardCurrencyIAPText.text = displaySc.ToString();

                yield return wait;
            }
        }
        else if (swag.type == Swag.SwagType.ExperiencePoints)
        {

            // Fraction of the current level's XP span after the reward; for example min 1000, max
            // 3000, exp 1500 and value 500 give (1500 + 500 - 1000) / 2000 = 0.5.
            float amount = ((float)userAuth.progress.exp + (float)swag.value - userAuth.progress.min) / ((float)userAuth.progress.max - (float)userAuth.progress.min);

            UpdateXpMeter(amount, userAuth.level);

        }
    }

    /// <summary>
    /// Fills the meter in 0.01 steps every 0.05 s until the total distance to the target is
    /// covered, wrapping to zero and raising the level each time the bar is full.
    /// </summary>
    public IEnumerator LevelProgress(float amount, int levels, int oldLevel, float oldXp)
    {
        animatingLevels = true;

        // Distance in "levels plus fraction"; for example target level 3 at 0.2 from level 2 at
        // 0.9 gives 3.2 - 2.9 = 0.3, so 30 steps with one level-up after the tenth.
        float amountToFill = levels + amount - (oldLevel + xpMeter.fillAmount);

        int currentLvl = oldLevel;

        while (amountToFill > 0)
        {
            amountToFill -= 0.010f;
            xpMeter.fillAmount += 0.010f;

            // Image.fillAmount is clamped to 0..1, so this check is how a full bar is detected
            // before it is reset.
            if (xpMeter.fillAmount >= 1)
            {
                int lvlPlusOne = (currentLvl + 1);
                userLevel = lvlPlusOne;
                levelsText.text = string.Format(lvlPlusOne.ToString(), new object[0]);
                xpMeter.fillAmount = 0;
                currentLvl += 1;
                // Raised once for every level crossed, so a jump of several levels opens the popup
                // again for each one.
                ShowLvlUpPopUp(currentLvl);
            }

            yield return new WaitForSeconds(0.05f);
        }

        // Cleared only when the loop ends, so stopping this coroutine early would leave
        // UpdateXpMeter blocked.
        animatingLevels = false;

    }


    /// <summary>
    /// Adds to the stored hard currency and rewrites both hard currency texts at once, without
    /// animating.
    /// </summary>
    public void IncreaseHardCurrency(int amount)
    {

        currentHardCurrency += amount;
        UpdateHCtext();

    }

    public void UpdateHCtext()
    {
        string hcToString = currentHardCurrency.ToString();
        hardCurrencyText.text = hcToString;
        hardCurrencyIAPText.text = hcToString;
    }



    /// <summary>
    /// Adds to the stored soft currency and rewrites both soft currency texts at once, without
    /// animating.
    /// </summary>
    public void IncreaseSoftCurrency(int amount)
    {
        currentSoftCurrency += amount;
        UpdateSoftCurrency();
    }

    public void UpdateSoftCurrency()
    {
        string scToString = currentSoftCurrency.ToString();
        softCurrencyText.text = scToString;
        softCurrencyIAPText.text = scToString;
    }


    /// <summary>
    /// Sets server totals: the first call writes them directly, later calls animate from the stored
    /// values to the new ones, unless an animation is already running.
    /// </summary>
    public void UpdateCurrencies(int sc, int hc)
    {
        if (firstRun)
        {
            softCurrencyText.text = sc.ToString();
            hardCurrencyText.text = hc.ToString();

            softCurrencyIAPText.text = sc.ToString();
            hardCurrencyIAPText.text = hc.ToString();

            currentSoftCurrency = sc;
            currentHardCurrency = hc;

            firstRun = false;
        }
        else
        {
            if (animatingCurrencies)
            {
                currentSoftCurrency = sc;
                currentHardCurrency = hc;
            }
            else
            {
                int tempCurrentSc = currentSoftCurrency;
                int tempCurrentHc = currentHardCurrency;


                // Amounts to "either total changed"; with no change no coroutine starts, and the
                // totals are stored anyway.
                if (sc > tempCurrentSc || hc > tempCurrentHc || sc < tempCurrentSc || hc < tempCurrentHc)
                {
                    // The old totals are passed in before they are overwritten below, since the
                    // coroutine counts from them.
                    StartCoroutine(CurrencyAnimations(sc, hc, tempCurrentSc, tempCurrentHc));
                }
                currentSoftCurrency = sc;
                currentHardCurrency = hc;

            }
        }

    }

    /// <summary>
    /// Subtracts a purchase cost from both stored totals and shows the result at once; for example
    /// 500 soft currency minus a cost of 120 shows 380.
    /// </summary>
    public void UpdateCurrenciesRewardView(int totalScCost, int totalHcCost)
    {
        int tempSc = currentSoftCurrency - totalScCost;
        softCurrencyText.text = tempSc.ToString();
        softCurrencyIAPText.text = tempSc.ToString();

        int tempHc = currentHardCurrency - totalHcCost;
        hardCurrencyText.text = tempHc.ToString();
        hardCurrencyIAPText.text = tempHc.ToString();

        currentSoftCurrency = tempSc;
        currentHardCurrency = tempHc;
    }

    /// <summary>
    /// Adds notification rewards to the stored totals and animates the texts from the old totals to
    /// the new ones.
    /// </summary>
    public void UpdateCurrenciesNotification(Reward rewards)
    {
        int tempSc = currentSoftCurrency + rewards.sc;
        int tempHc = currentHardCurrency + rewards.hc;

        int tempCurrentSc = currentSoftCurrency;
        int tempCurrentHc = currentHardCurrency;


        if (tempSc > tempCurrentSc || tempHc > tempCurrentHc || tempSc < tempCurrentSc || tempHc < tempCurrentHc)
        {
            StartCoroutine(CurrencyAnimations(tempSc, tempHc, tempCurrentSc, tempCurrentHc));
        }
        currentSoftCurrency = tempSc;
        currentHardCurrency = tempHc;

    }


    /// <summary>
    /// Counts soft currency first, then hard currency, one unit per step in each direction, and
    /// then writes the stored totals so any change that came in during the animation is what stays
    /// on screen.
    /// </summary>
    public IEnumerator CurrencyAnimations(int sc, int hc, int currentSc, int currentHc)
    {

        animatingCurrencies = true;

        // Signed differences: a positive value counts up and a negative one counts down; a total
        // that did not change skips both of its loops.
        int amountToAddSc = sc - currentSc;
        int amountToAddHc = hc - currentHc;

        int displaySc = currentSc;
        int displayHc = currentHc;

        // A 0.001 s wait finishes in about one frame, so a count of 500 takes about 500 frames.
        WaitForSeconds waitFor = new WaitForSeconds(0.001f);

        if (amountToAddSc > 0)
        {
            while (amountToAddSc > 0)
            {
                displaySc++;
                amountToAddSc--;
                softCurrencyText.text = displaySc.ToString();
                softCurrencyIAPText.text = displaySc.ToString();
                yield return waitFor;
            }
        }

        if (amountToAddHc > 0)
        {
            while (amountToAddHc > 0)
            {
                displayHc++;
                amountToAddHc--;
                hardCurrencyText.text = displayHc.ToString();
                hardCurrencyIAPText.text = displayHc.ToString();
                yield return waitFor;
            }
        }

        if (amountToAddSc < 0)
        {
            while (amountToAddSc < 0)
            {
                displaySc--;
                amountToAddSc++;
                softCurrencyText.text = displaySc.ToString();
                softCurrencyIAPText.text = displaySc.ToString();
                yield return waitFor;
            }
        }

        if (amountToAddHc < 0)
        {
            while (amountToAddHc < 0)
            {
                displayHc--;
                amountToAddHc++;
                hardCurrencyText.text = displayHc.ToString();
                hardCurrencyIAPText.text = displayHc.ToString();
            }
        }



        // Corrects the texts to the stored totals, which UpdateCurrencies may have changed while
        // this ran.
        softCurrencyText.text = currentSoftCurrency.ToString();
        softCurrencyIAPText.text = currentSoftCurrency.ToString();
        hardCurrencyText.text = currentHardCurrency.ToString();
        hardCurrencyIAPText.text = currentHardCurrency.ToString();

        animatingCurrencies = false;
    }


    /// <summary>
    /// Sets both totals from the snapshot and shows them at once, with no count animation and no
    /// change to firstRun.
    /// </summary>
    public void UpdateCurrenciesWithoutAnimation(Auth auth)
    {

        currentSoftCurrency = auth.sc;
        currentHardCurrency = auth.hc;
        softCurrencyText.text = currentSoftCurrency.ToString();
        softCurrencyIAPText.text = currentSoftCurrency.ToString();
        hardCurrencyText.text = currentHardCurrency.ToString();
        hardCurrencyIAPText.text = currentHardCurrency.ToString();
    }


    /// <summary>
    /// Shows the result popup and grants the quest's XP, hard currency and soft currency one per
    /// second, each with its own text, then returns to the map after a last one-second pause.
    /// </summary>
    public IEnumerator ShowPopUpAndRewardsQuest()
    {
        popUp.SetActive(true);
        SubmitPopUpViewModel popUpModel = popUp.GetComponent<SubmitPopUpViewModel>();
        popUpModel.rewardsText.text = string.Empty;

        yield return new WaitForSeconds(1f);

        popUpModel.rewardsText.text = "Exp: +" + instance.currentlyOnGoingQuestInfo.rewards.exp.ToString();
        // Only the stored XP grows here; the XP meter is not redrawn by this call.
        instance.IncreaseXp(instance.currentlyOnGoingQuestInfo.rewards.exp);

        yield return new WaitForSeconds(1f);

        popUpModel.rewardsText.text = "Hard Currency: +" + instance.currentlyOnGoingQuestInfo.rewards.hc.ToString();
        instance.IncreaseHardCurrency(instance.currentlyOnGoingQuestInfo.rewards.hc);

        yield return new WaitForSeconds(1f);

        popUpModel.rewardsText.text = "Soft Currency: +" + instance.currentlyOnGoingQuestInfo.rewards.sc.ToString();
        instance.IncreaseSoftCurrency(instance.currentlyOnGoingQuestInfo.rewards.sc);

        yield return new WaitForSeconds(1f);

        popUp.SetActive(false);
        ScreenManager.instance.ShowMapView();
    }

    /// <summary>
    /// Same sequence as the quest version, but the reward amounts are read from
    /// currentlyOnGoingChallengeInfo.
    /// </summary>
    public IEnumerator ShowPopUpAndRewardsChallenge()
    {
        popUp.SetActive(true);
        SubmitPopUpViewModel popUpModel = popUp.GetComponent<SubmitPopUpViewModel>();
        popUpModel.rewardsText.text = string.Empty;

        yield return new WaitForSeconds(1f);

        popUpModel.rewardsText.text = "Exp: +" + instance.currentlyOnGoingChallengeInfo.rewards.exp.ToString();
        instance.IncreaseXp(instance.currentlyOnGoingChallengeInfo.rewards.exp);

        yield return new WaitForSeconds(1f);

        popUpModel.rewardsText.text = "Hard Currency: +" + instance.currentlyOnGoingChallengeInfo.rewards.hc.ToString();
        instance.IncreaseHardCurrency(instance.currentlyOnGoingChallengeInfo.rewards.hc);

        yield return new WaitForSeconds(1f);

        popUpModel.rewardsText.text = "Soft Currency: +" + instance.currentlyOnGoingChallengeInfo.rewards.sc.ToString();
        instance.IncreaseSoftCurrency(instance.currentlyOnGoingChallengeInfo.rewards.sc);

        yield return new WaitForSeconds(1f);

        popUp.SetActive(false);
        ScreenManager.instance.ShowMapView();
    }


    public void ApplyRewards(QuestInfo info)
    {
    }

    public void ApplyRewards(ChallengeInfo info)
    {
    }



    /// <summary>
    /// Frees unreferenced assets and forces a full garbage collection, which can cause a noticeable
    /// frame hitch.
    /// </summary>
    public void Empty()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Only records analytics and sends the queued hits; it opens no popup.
    /// </summary>
    public void ClickedShop()
    {
        ScreenManager.instance.googleAnalytics.LogEvent("ComingSoon", "Clicked", "Shop", 1);
        ScreenManager.instance.googleAnalytics.LogScreen("Shop");
        ScreenManager.instance.googleAnalytics.DispatchHits();
    }

    /// <summary>
    /// Shows the home popup, then logs the click and sends the queued hits.
    /// </summary>
    public void ClickedHomeViewDoll()
    {
        homeComingSoonPopUp.SetActive(true);
        ScreenManager.instance.googleAnalytics.LogEvent("ComingSoon", "Clicked", "HomeDoll", 1);
        ScreenManager.instance.googleAnalytics.DispatchHits();
    }

    /// <summary>
    /// Shows the work popup, then logs the click and sends the queued hits.
    /// </summary>
    public void ClickedWorkViewDoll()
    {
        workComingSoonPopUp.SetActive(true);
        ScreenManager.instance.googleAnalytics.LogEvent("ComingSoon", "Clicked", "WorkDoll", 1);
        ScreenManager.instance.googleAnalytics.DispatchHits();
    }

    /// <summary>
    /// Opens the map, dims it, and shows the helper reading its first sentence.
    /// </summary>
    public void TutorialFirstStep()
    {
        ScreenManager.instance.ShowMapView();
        darkerBackground.SetActive(true);
        HelperManager.instance.helper.SetActive(true);
        HelperManager.instance.Speech(HelperManager.instance.sentences[0]);
    }

    /// <summary>
    /// Removes the dimming and moves to the avatar generator.
    /// </summary>
    public void TutorialSecondStep()
    {
        darkerBackground.SetActive(false);
        ScreenManager.instance.ShowAvatarGeneratorView();

    }


    /// <summary>
    /// Shows the level, the raw exp/max text and an animated bar filled to the fraction of the
    /// current level's span.
    /// </summary>
    public void ShowLvlInfoPopUp()
    {
        ScreenManager.instance.googleAnalytics.LogScreen("LevelInfoPopup");
        lvlInfoPopUp.SetActive(true);
        lvlInfoPopUpText.text = userLevel.ToString();
        lvlProgressText.text = string.Format("{0}/{1}", userAuth.progress.exp, userAuth.progress.max);
        // Same span fraction as in GetSwagUpdateTexts but without a pending reward; for example
        // exp 2000, min 1000 and max 3000 give 0.5.
        float amount = ((float)userAuth.progress.exp - userAuth.progress.min) / ((float)userAuth.progress.max - (float)userAuth.progress.min);
        StartCoroutine(lvlInfoPopUpAnim(amount));
    }

    /// <summary>
    /// Restarts the bar at zero and adds 0.05 every 0.05 s until the target is covered, so it can
    /// end up to one step past the target; for 0.37 it runs 8 steps and stops at about 0.40.
    /// </summary>
    public IEnumerator lvlInfoPopUpAnim(float fillAmount)
    {
        float toFill = fillAmount;
        lvlFill.fillAmount = 0;

        WaitForSeconds wait = new WaitForSeconds(0.05f);

        while (toFill > 0)
        {
            lvlFill.fillAmount += 0.05f;
            toFill -= 0.05f;
            yield return wait;
        }
    }

    public void ShowFeedbackPopup()
    {
        FeedbackPopup.SetActive(true);
    }

    public void Facebook()
    {
        Application.OpenURL("https://www.facebook.com/examplegamepage");
    }

    public void Mailto()
    {
        Application.OpenURL("mailto:info@studio.example");
    }

    /// <summary>
    /// Takes a new server snapshot; the energy branches compare the previous userEnergy with the
    /// new auth.energy, which is why userEnergy is only replaced after them.
    /// </summary>
    public void UpdateUserAuth(Auth auth)
    {
        userAuth = auth;
        wardDrobe = auth.wardrobe;

        UpdateCurrencies(auth.sc, auth.hc);

        // Energy below the full level of 20 on the first snapshot starts the countdown once and
        // ends the first-snapshot phase.
        if (firstUserAuth && auth.energy.level < 20)
        {
            energyTimerRoutine = EnergyTimer(auth);
            StartCoroutine(energyTimerRoutine);
            firstUserAuth = false;
        }
        else if (userEnergy.level == 20 && auth.energy.level < 20)
        {
            if (!firstUserAuth)
            {
                StopCoroutine(energyTimerRoutine);
                energyTimerRoutine = EnergyTimer(auth);
                StartCoroutine(energyTimerRoutine);
            }
        }
        else if (auth.energy.level == 20)
        {
            energyTimer.enabled = false;
            energyTimer.text = string.Format("Level {0}", auth.energy.level);
            energyPlusNextToTimerIndicator.SetActive(false);
        }
        else if (energyTimerOn)
        {
            StopCoroutine(energyTimerRoutine);
            energyTimerRoutine = EnergyTimer(auth);
            StartCoroutine(energyTimerRoutine);
        }
        else
        {
            energyTimerRoutine = EnergyTimer(auth);
            StartCoroutine(energyTimerRoutine);
        }

        // Checking to see if the boostTimer and button is still on after the update from a promotion!
        if (auth.boost == 0 && challengeView.activeSelf)
        {
            ChallengeViewNew.instance.boostButton.enabled = true;
            ChallengeViewNew.instance.boostTimer.text = "Boost";
        }

        userEnergy = auth.energy;
        userEnergyText.text = string.Format(userEnergy.level.ToString() + "/20", new object[0]);




        // Redraws the XP meter for the new snapshot; this is skipped while a level animation is
        // running.
        float amount = ((float)userAuth.progress.exp - userAuth.progress.min) / ((float)userAuth.progress.max - (float)userAuth.progress.min);
        UpdateXpMeter(amount, auth.level);
    }



    /// <summary>
    /// Counts down to the next energy refill and updates the energy texts.
    /// </summary>
    /// <returns>The energy timer.</returns>
    public IEnumerator EnergyTimer(Auth auth)
    {
        energyTimerOn = true;
        energyTimer.enabled = true;
        energyPlusNextToTimerIndicator.SetActive(true);
        int secondsToOpen = auth.energy.refill;

        // A refill of zero is treated as a full 300-second interval.
        if (secondsToOpen == 0)
        {
            secondsToOpen = 300;
            StopCoroutine(energyTimerRoutine);
        }

        TimeSpan firstSpan = System.TimeSpan.FromSeconds(secondsToOpen);
        // Shown as mm:ss; for example 300 seconds shows 05:00 and 61 seconds shows 01:01.
        energyTimer.text = string.Format("{0:D2}:{1:D2}", firstSpan.Minutes, firstSpan.Seconds);

        while (true)
        {
            yield return new WaitForSeconds(1f);
            secondsToOpen -= 1;


            TimeSpan span = System.TimeSpan.FromSeconds(secondsToOpen);
            energyTimer.text = string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);

            // If the view is hidden the we still need to keep track of the timer to update energy resposnsecly
            if (!challengeView.activeSelf)
            {
                challengeView.SetActive(true); // At this point if it's hidden, we keep track of boost or not.... 
                if (ChallengeViewNew.instance.noEnergyPopUp.activeSelf)
                {
                    ChallengeViewNew.instance.noEnergyTimer.text = string.Format("+1 energy in {0:D2}:{1:D2}", span.Minutes, span.Seconds);
                }
                else
                {
                    challengeView.SetActive(false);
                }
            }

            if (challengeView.activeSelf && ChallengeViewNew.instance.noEnergyPopUp.activeSelf)
            {
                ChallengeViewNew.instance.noEnergyTimer.text = string.Format("+1 energy in {0:D2}:{1:D2}", span.Minutes, span.Seconds);
            }

            // At zero, level 19 becomes 20 and the loop ends; a lower level gains one and the wait
            // restarts at 300 seconds.
            if (secondsToOpen == 0)
            {
                if (userEnergy.level == 19)
                {
                    userEnergy.level++;
                    userEnergyText.text = string.Format(userEnergy.level.ToString() + "/20", new object[0]);
                    energyTimer.enabled = false;
                    energyPlusNextToTimerIndicator.SetActive(false);
                    break;
                }
                if (userEnergy.level < 19)
                {
                    userEnergy.level++;
                    userEnergyText.text = string.Format(userEnergy.level.ToString() + "/20", new object[0]);
                    secondsToOpen = 300;
                }
            }
        }
        // Reached only through the break at full energy; a coroutine stopped from outside leaves
        // this flag true, which UpdateUserAuth then uses to restart it.
        energyTimerOn = false;
    }

    /// <summary>
    /// Unity calls this with true when the app is paused and false when it resumes; nothing runs
    /// before the game is initialized or while either boost flag is set.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        // Here cases when the user went to pause and came back and we need to handle it appropriately

        if (Integration.instance.gameInitialized && !HyprMediateManager.instance.shopBoost && !HyprMediateManager.instance.ratingBoost)
        {
            StartCoroutine(PauseHandling(pause));
        }
    }

    /// <summary>
    /// Closes the no-energy popup; both branches do the same thing, whatever screen is active.
    /// </summary>
    public void EnergyRefillPopUpNoButton()
    {
        if (ScreenManager.instance.currentState == ScreenManager.State.WorkView)
        {
            ChallengeViewNew.instance.noEnergyPopUp.SetActive(false);
        }
        else
        {
            ChallengeViewNew.instance.noEnergyPopUp.SetActive(false);
        }
    }



    /// <summary>
    /// On resume this shows the loading screen, waits one second, then reloads data for the current
    /// screen; on pause it hides the loading screen.
    /// </summary>
    public IEnumerator PauseHandling(bool pause)
    {
        if (Integration.instance.gameInitialized && !pause)
        {
            SpriteParser.instance.loadingScreen.SetActive(true);
        }

        yield return new WaitForSeconds(1f);

        if (!pause && ScreenManager.instance.currentState == ScreenManager.State.MapView && Integration.instance.gameInitialized)
        {
            StartCoroutine(Integration.instance.GetStats());
            StartCoroutine(ScreenManager.instance.GetNotificationsAndShowIfAny());
        }
        else if (!pause && ScreenManager.instance.currentState == ScreenManager.State.WorkView && Integration.instance.gameInitialized)
        {
            // Switching the view off and on, then clearing boostOn before InitWrapper, rebuilds
            // the work view's state from scratch after resuming.
            challengeView.SetActive(false);
            challengeView.SetActive(true);
            ChallengeViewNew.instance.boostOn = false;
            ChallengeViewNew.instance.InitWrapper();
        }
        else if (!pause && Integration.instance.gameInitialized)
        {
            StartCoroutine(Integration.instance.GetStats());
        }
        else
        {
            SpriteParser.instance.loadingScreen.SetActive(false);
        }

        dontShowInvitationPopUp = false;
        dontShowBoostPopUp = false;

        // Stops the active view's coroutines before checking its boost timer again, so old timers
        // do not keep running next to the new one.
        if (ScreenManager.instance.currentState == ScreenManager.State.MapView)
        {
            MapView.instance.StopAllCoroutines();
            MapView.instance.CheckBoostTimer();
        }
        else if (ScreenManager.instance.currentState == ScreenManager.State.ShopItemsView)
        {
            ShopItemsView.instance.StopAllCoroutines();

            ShopItemsView.instance.CheckShopBoostTimer();
        }

    }


    /// <summary>
    /// Emits 20 soft-currency particles from the start marker toward the goal marker, flattened
    /// onto z = 0.
    /// </summary>
    public void ShowScParticles()
    {
        scParticleSystem.enableEmission = true;
        scParticles = new ParticleSystem.Particle[scParticleSystem.maxParticles];

        // This is tough btw to get good endpoints and make accurate calculations and make it look almsot 3dimensional! 
        // This calculations are needed as the Z position of the ui doesn't move when you apply a camera to it! 
        Vector2 midPointOfStatRect = startingPoint.GetComponent<RectTransform>().rect.center;
        // The rect's center is in local space, so TransformPoint is needed to get world positions
        // the particle system can use.
        Vector3 realWorldStart = startingPoint.GetComponent<RectTransform>().TransformPoint(midPointOfStatRect);

        Vector2 midPointOfStatRect2 = goalPoint.GetComponent<RectTransform>().rect.center;
        Vector3 realWorldStart2 = goalPoint.GetComponent<RectTransform>().TransformPoint(midPointOfStatRect2);

        Vector3 positionOfGoal = realWorldStart2;
        positionOfGoal.z = 0;

        Vector3 positionOfStartingPoint = realWorldStart;
        positionOfStartingPoint.z = 0;

        // The full world offset from start to goal; each particle gets this offset times i/3, so
        // particle 0 stays still and particle 19 moves about 6.3 offsets per second.
        Vector3 velocity = positionOfGoal - positionOfStartingPoint;
        var amount = 20;
        for (var i = 0; i < amount; i++)
        {
            // Each particle is emitted green with size 25 and a lifetime of 5 seconds.
            scParticleSystem.Emit(
                    positionOfStartingPoint,
                    velocity * i / 3,
                    25,
                    5f,
                    Color.green
            );
        }
    }

    // Clicked Pop Up Info Sc
    public void ScPopUpPressed()
    {
        ScreenManager.instance.googleAnalytics.LogScreen("scInfoPopUp");
    }

    // Clicked Pop Up Info Hc
    public void HcPopUpPressed()
    {
        ScreenManager.instance.googleAnalytics.LogScreen("hcInfoPopUp");
    }

    // Clicked Pop Up Info Energy
    public void EnergyPopUpPressed()
    {
        ScreenManager.instance.googleAnalytics.LogScreen("energyInfoPopUp");
    }

    // Clicked the home button
    public void HomeButtonClicked()
    {
        ScreenManager.instance.googleAnalytics.LogScreen("MapButtonClicked");
    }

    public void ShowInvitationLater()
    {
        dontShowInvitationPopUp = true;
    }

    public void ShowBoostLater()
    {
        dontShowBoostPopUp = true;
    }

    /// <summary>
    /// Does nothing at full energy (20); otherwise it opens the challenge view so its no-energy
    /// popup can be shown.
    /// </summary>
    public void ShowNoEnergyPopUp()
    {
        if (userAuth.energy.level == 20)
        {
            return;
        }
        challengeView.SetActive(true);
        ChallengeViewNew.instance.noEnergyPopUp.SetActive(true);
    }

    /// <summary>
    /// Reaching level 1 shows nothing; higher levels open the popup with the blocker and fill in
    /// the unlocked collection details.
    /// </summary>
    public void ShowLvlUpPopUp(int newLevel)
    {
        if (newLevel == 1)
            return;

        lvlUpPopUp.SetActive(true);
        blocker.SetActive(true);
        lvlUpText.text = string.Format("You have reached level {0}!", newLevel);
        DetailsOfShopsOpened(newLevel);
    }

    /// <summary>
    /// Uses the first collection whose level equals the new level and starts downloading its
    /// thumbnail into the banner; with no match the banner and name are hidden.
    /// </summary>
    public void DetailsOfShopsOpened(int level)
    {
        bool hadCollectionAtThisLevel = false;
        foreach (Collection item in Integration.instance.userCollections)
        {
            if (level == item.level)
            {
                hadCollectionAtThisLevel = true;
                bannerOfShopOpened.enabled = true;
                nameOfShopOpened.enabled = true;
                nameOfShopOpened.text = string.Format("You unlocked the {0} collection!", item.collectionName);
                StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(item.url_thumbnail, bannerOfShopOpened));
                break;
            }
        }
        if (!hadCollectionAtThisLevel)
        {
            bannerOfShopOpened.enabled = false;
            nameOfShopOpened.enabled = false;
        }
    }

    /// <summary>
    /// Turns on the effects canvas first, so its effect plays on an active object.
    /// </summary>
    public void ShowScParticlesEffectCanvas()
    {
        effectsCanvas.gameObject.SetActive(true);
        effectsCanvas.GiveDollas();
    }



}
