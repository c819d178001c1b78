/*
 * Runs a scripted first-play tutorial of fourteen steps, plus a few one-off helper messages, from
 * one scene component reached through the static instance. Each step logs a "Tutorial_N" screen to
 * analytics, shows the helper character and its speech bubble, and enables or disables map,
 * top-bar and challenge buttons so the player can take only the intended action. Steps advance
 * either through the answer button, whose click listener a step replaces with the next step, or
 * when other code calls the public step methods. Steps 2, 4, 9 and 14 save progress markers in
 * PlayerPrefs, and the last step gives every control back and saves the game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class HelperManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so it is null until this component has woken; if several instances exist,
	/// the last one to wake replaces the others.
	/// </summary>
	public static HelperManager instance;
	/// <summary>
	/// Indexed only when the answer button is clicked, not when AssingParagraphToButton is called,
	/// so an out-of-range index throws at click time.
	/// </summary>
	public string[] sentences;
	/// <summary>
	/// Only one of speechBubbleText and speechBubbleFullText is visible at a time;
	/// SpeechTextWithButton shows this one together with the answer button.
	/// </summary>
	public Text speechBubbleText;
	public Text speechBubbleFullText;
	public Text answerText;
	public GameObject helper;
	public GameObject helperSpeechBubble;
	public Image helperImage;
	public Sprite helperSprite;
	public Sprite bossSprite;
	public Sprite rihannaSprite;
	public Button answerButton;
	private Vector2 helperInViewPosition;
	public Animator helperAnim;
	public Animator speechBubbleAnim;
	public Animator answerButtonAnim;
	private GameObject[] quests;
	public GameObject tutorialSeventhStepText;
	public Button[] mapButtons;
	public GameObject helperObject;
	/// <summary>
	/// Cleared by the first run of ShowDollAndSpeechBubble; both of its branches fire the same
	/// trigger.
	/// </summary>
	public bool firstTimeAnimation;
	public Button mapButtonWork, mapButtonShop;
	public Canvas gameCanvas;
	public GameObject blackMask;
	public GameObject bubblePointer;
	public Button inviLaterButton, topListButton, portfolioButton, invitationPopUpButton;
	/// <summary>
	/// True only between step 11 and step 13, which sets it back to false.
	/// </summary>
	public bool eleventhStepDone;
	public Sprite tutorialHand;

	[Header("Hand Positions")]
	public RectTransform position1;
	public GameObject step3Hand;
	public GameObject designViewHand1;
	public GameObject designViewHand2;
	public GameObject designViewHand3;

	[Header("Daily Task references")]
	public GameObject dailyTaskPopUp;
	public Text dailyTaskDescription;
	public Image dailyTaskRewardModelImage;
	public Text dailyTaskScReward;
	public Text dailyTaskEnergy;
	public Button dailyTaskLaterButton;
	public Button dailyTaskGoButton;

	[Header("Avatargen tutorial")]
	public GameObject avatarTutorialPopUp;
	[Header("Design Tutorial")]
	public GameObject designGarmentPopUp;
	public GameObject designDragGarmentPopUp;

	private void Awake()
	{
		instance = this;
	}

	public void Speech(string text)
	{
		speechBubbleText.text = text;
	}
	public void Answer(string text)
	{
		answerText.text = text;
	}
	
	/// <summary>
	/// Hides the helper, bubble, pointer and daily task pop-up, but does not stop a
	/// ShowDollAndSpeechBubble coroutine already running on this component, which can still
	/// activate the bubble and pointer after its delays.
	/// </summary>
	public void DisableHelperAndBubble()
	{
		helper.SetActive(false);
		helperSpeechBubble.SetActive(false);
		dailyTaskPopUp.SetActive(false);
		bubblePointer.SetActive(false);
	}

	public void AssingParagraphToButton(int indexOfParagraph)
	{
		// Clearing first keeps a handler left by an earlier step from also firing on the same
		// click.
		answerButton.onClick.RemoveAllListeners();	
		answerButton.onClick.AddListener(() => Speech(sentences[indexOfParagraph]));
	}

	public enum TutorialState
	{
		Avatar,
		Invitation,
		StarChallenge,
		Rating
	}

	//-------------- TUTORIAL STEPS ----------------------

	public void TutorialFirstStep()
	{
        // Step 1 opens avatar creation, blocks the invitation pop-up and the top bar, and hides
        // the starter pack icon.
        ScreenManager.instance.googleAnalytics.LogScreen("Tutorial_1");

        AvatarGeneratorView.instance.Init();

		invitationPopUpButton.enabled = false;
		SetTopBarButtons(false);
		IAPManager.instance.starterPackMapIcon.SetActive(false);
        AvatarGeneratorView.instance.TweenTutorialPopUp();
    }

	public void TutorialSecondStep()
	{
		// Step 2 shows the map with every map button disabled and sends the next answer-button
		// click to step 3.
		ScreenManager.instance.googleAnalytics.LogScreen ("Tutorial_2"); 

		GlobalManager.instance.feedBackButton.SetActive (false);
        GlobalManager.instance.topBarHomebutton.enabled = false;
        EnableOrDisableAllMapButtons(false);
        ScreenManager.instance.ShowMapView();
        StartCoroutine(ShowDollAndSpeechBubble());

        answerButton.gameObject.SetActive (true);

		answerButton.onClick.RemoveAllListeners();
		answerButton.onClick.AddListener(() => TutorialThirdStep());


        // PlayerPrefs.Save writes the marker to disk at once instead of waiting for a normal quit.
        PlayerPrefs.SetString("avatarStage", "avatarCreated");
        PlayerPrefs.Save();

        invitationPopUpButton.enabled = false;
        SetTopBarButtons(false);

    }

	public void TutorialThirdStep()
	{
    
        // Step 3 opens the challenge view on the daily task with a pointing hand; inviLaterButton
        // is disabled so the view can't be dismissed, and the full-text bubble hides the answer
        // button, so the player moves on through the challenge and not through the helper.
        ScreenManager.instance.googleAnalytics.LogScreen ("Tutorial_3"); 

        SpeechTextFullWithoutButton("Why don't we celebrate your arrival with some partying! There's a good chance we meet a celebrity!");
        GlobalManager.instance.challengeView.SetActive(true);
        inviLaterButton.enabled = false;
        ChallengeViewNew.instance.ShowDailyTask(GlobalManager.instance.dailyTask);
        step3Hand.SetActive(true);

        invitationPopUpButton.enabled = false;
        GlobalManager.instance.topBarHomebutton.enabled = false;
        IAPManager.instance.starterPackMapIcon.SetActive(false);
        GlobalManager.instance.levelIndicatorButton.enabled = false;
        SetTopBarButtons(false);
	}

	public void TutorialFourthStep()
	{
        
        ScreenManager.instance.googleAnalytics.LogScreen ("Tutorial_4"); 

        // Hiding the helper first lets the coroutine replay the entrance from a hidden state.
        DisableHelperAndBubble();
		StartCoroutine(ShowDollAndSpeechBubble());
        SpeechTextFullWithoutButton("You looked fabulous! And you met R.Hanna too. That's awesome!");
        GlobalManager.instance.topBarHomebutton.enabled = false;
        PlayerPrefs.SetString("secondStage", "second");
        PlayerPrefs.Save();
        SetTopBarButtons(false);
    }

	public void TutorialFifthStep()
	{
        
        // Step 5 singles out the work icon: toggling it inactive and active restarts its Animator
        // before the "icon" trigger, the black mask covers the map, and the icon's Button is
        // switched back on.
        ScreenManager.instance.googleAnalytics.LogScreen ("Tutorial_5"); 

        ScreenManager.instance.ShowMapView();
		DisableAllMapAnimations();

        StartCoroutine(ShowDollAndSpeechBubble());

        Animations.instance.workAnimator.gameObject.SetActive(false);
        Animations.instance.workAnimator.gameObject.SetActive(true);
        Animations.instance.workAnimator.SetTrigger ("icon");
        SpeechTextFullWithoutButton("You really have an eye for fashion. Are you looking for a job? I heard NY Fashion House is hiring");
        blackMask.SetActive(true);
        // Reparented to the canvas root at sibling index 19; later siblings draw over earlier
        // ones, so this index decides whether the icon sits above the black mask.
        Animations.instance.workAnimator.transform.SetParent(gameCanvas.transform);
        Animations.instance.workAnimator.transform.SetSiblingIndex(19);
        Animations.instance.workAnimator.GetComponent<Button>().enabled = true;

        invitationPopUpButton.enabled = false;
        GlobalManager.instance.topBarHomebutton.enabled = false;
        IAPManager.instance.starterPackMapIcon.SetActive(false);
        SetTopBarButtons(false);

	}

	public void TutorialSixthStep()
	{
        
        // Step 6 undoes step 5's highlight and disables every challenge entry, so the only way
        // forward is the answer button to step 7.
        ScreenManager.instance.googleAnalytics.LogScreen ("Tutorial_6"); 

        DisableHelperAndBubble();
		StartCoroutine(ShowDollAndSpeechBubble());
        ChallengeViewNew.instance.ActivateBoostAndInvitationButtons(false);
        SpeechTextWithButton("This is NY Fashion House's worklist. I'll get Lana. She recruits new stylists in here");
        blackMask.SetActive(false);
        // Returns the work icon under the canvas's first child at index 1, below the mask's layer
        // again.
        Animations.instance.workAnimator.transform.SetParent(gameCanvas.transform.GetChild(0).transform);
        Animations.instance.workAnimator.transform.SetSiblingIndex(1);
        answerButton.onClick.RemoveAllListeners();
        answerButton.onClick.AddListener(() => TutorialSeventhStep());

        for (int i = 0; i < ChallengeViewNew.instance.challengesParent.childCount; i++)
        {
            ChallengeViewNew.instance.challengesParent.GetChild(i).GetComponent<Button>().enabled = false;
        }
        SetTopBarButtons(false);
    }

	public void TutorialSeventhStep()
	{

        // Step 7 switches the helper to the boss sprite and makes the first challenge the only
        // tappable entry, pulsing it.
        ScreenManager.instance.googleAnalytics.LogScreen ("Tutorial_7"); 

        DisableHelperAndBubble();
        helperImage.sprite = bossSprite;
		StartCoroutine(ShowDollAndSpeechBubble());
		ChallengeViewNew.instance.challengesParent.GetChild(0).GetComponent<Animator>().SetTrigger("pulse");
		ChallengeViewNew.instance.challengesParent.GetChild(0).GetComponent<Button>().enabled = true;
        SpeechTextFullWithoutButton("So you want to work for us? Hah! Let's see what you've got. Tap the challenge to continue");

        SetTopBarButtons(false);
	}

	public void TutorialEightStep()
	{
        
        ScreenManager.instance.googleAnalytics.LogScreen ("Tutorial_8"); 

        // Step 8 switches to the R.Hanna sprite; deactivating and reactivating the first challenge
        // resets its Animator to its default state with default settings, ending the pulse from
        // step 7.
        helperImage.sprite = rihannaSprite;
        ChallengeViewNew.instance.challengesParent.GetChild(0).gameObject.SetActive(false);
        ChallengeViewNew.instance.challengesParent.GetChild(0).gameObject.SetActive(true);
        SpeechTextFullWithoutButton("Let's show her your real talent! I liked your design back at the club, so you can dress me up for my gala.");
        SetTopBarButtons(false);
    }

	public void TutorialNinthStep()
	{
        ScreenManager.instance.googleAnalytics.LogScreen ("Tutorial_9"); 

        // Step 9 stores the "thirdStage" marker after the first design is judged.
        helperImage.sprite = bossSprite;
        StartCoroutine(ShowDollAndSpeechBubble());
        SpeechTextFullWithoutButton("Hmph! I guess that looks okay. I'll hire you as a freelancer stylist. Come back to make more designs.");
        PlayerPrefs.SetString("thirdStage", "third");
        PlayerPrefs.Save();
        SetTopBarButtons(false);
	}

	public void TutorialTenthStep()
	{
        print("tutoriaali");
        // Step 10 highlights the rating icon the same way step 5 highlighted the work icon, puts
        // the work icon back under the canvas's first child, clears the design view background and
        // disables the map buttons; the answer button leads to step 11.
        ScreenManager.instance.googleAnalytics.LogScreen ("Tutorial_10"); 

        DisableHelperAndBubble();
        DisableAllMapAnimations();
        Animations.instance.ratingAnimator.gameObject.SetActive(false);
		Animations.instance.ratingAnimator.gameObject.SetActive(true);
		Animations.instance.ratingAnimator.SetTrigger ("icon");
		helperImage.sprite = helperSprite;
		StartCoroutine(ShowDollAndSpeechBubble());
        blackMask.SetActive(true);
        Animations.instance.ratingAnimator.transform.SetParent(gameCanvas.transform);
        Animations.instance.ratingAnimator.transform.SetSiblingIndex(19);

        Animations.instance.workAnimator.transform.SetParent(gameCanvas.transform.GetChild(0).transform);
        Animations.instance.workAnimator.transform.SetSiblingIndex(1);

        SpeechTextWithButton("Other stylists can see your designs and rate them. After the rating, you get extra prizes if you did well.");
        answerButton.onClick.RemoveAllListeners();
        answerButton.onClick.AddListener(() => TutorialEleventhStep());

        ScreenManager.instance.ShowMapView();

        EnableOrDisableAllMapButtons(false);

        DesignView.instance.designViewBackground.sprite = null;
        DesignView.instance.designViewBackground.enabled = false;

        GlobalManager.instance.Empty();
        GlobalManager.instance.topBarHomebutton.enabled = false;
        IAPManager.instance.starterPackMapIcon.SetActive(false);
        GlobalManager.instance.levelIndicatorButton.enabled = false;
        invitationPopUpButton.enabled = false;
        SetTopBarButtons(false);
    }

    public void TutorialEleventhStep()
    {
        // Step 11 makes the rating icon tappable and sets eleventhStepDone.
        ScreenManager.instance.googleAnalytics.LogScreen ("Tutorial_11"); 

        SpeechTextFullWithoutButton("Check out the Fashion Show. You can also rate other stylists' designs and earn some extra cash!");
        DisableAllMapAnimations();
        Animations.instance.ratingAnimator.gameObject.SetActive(false);
        Animations.instance.ratingAnimator.gameObject.SetActive(true);
        Animations.instance.ratingAnimator.GetComponent<Button>().enabled = true;
        invitationPopUpButton.enabled = false;
        eleventhStepDone = true;
        SetTopBarButtons(false);
    }

    public void TutorialTwelvethStep()
    {
        // Step 12 hides the mask and returns the rating icon under the canvas's first child,
        // matching what step 6 did for the work icon.
        ScreenManager.instance.googleAnalytics.LogScreen ("Tutorial_12"); 

        StartCoroutine(ShowDollAndSpeechBubble());
        ScreenManager.instance.ShowMapView();
        blackMask.SetActive(false);
        Animations.instance.ratingAnimator.transform.SetParent(gameCanvas.transform.GetChild(0).transform);
        Animations.instance.ratingAnimator.transform.SetSiblingIndex(1);
        SpeechTextFullWithoutButton("While you were away, other stylists rated your design for R.Hanna. They loved your work!");
        Animations.instance.ratingAnimator.gameObject.SetActive(false);
        Animations.instance.ratingAnimator.gameObject.SetActive(true);
        SetTopBarButtons(false);

    }

    public void TutoriaThirteenthStep()
    {
        // Step 13 keeps the map locked and sends the answer button to step 14.
        ScreenManager.instance.googleAnalytics.LogScreen ("Tutorial_13"); 

        EnableOrDisableAllMapButtons(false);
        SpeechTextWithButton("Now you can go do more challenges, rate other peoples designs or wait for an invitation from a star!");
        answerButton.onClick.RemoveAllListeners();
        answerButton.onClick.AddListener(() => TutorialFourteenthStep());
        invitationPopUpButton.enabled = false;
        eleventhStepDone = false;
        SetTopBarButtons(false);
    }

    public void TutorialFourteenthStep()
    {
        // Step 14 ends the tutorial: it logs completion, gives back the map, top-bar, invitation
        // and feedback controls, and restarts the map animations.
        ScreenManager.instance.googleAnalytics.LogScreen ("Tutorial_14");


		ScreenManager.instance.googleAnalytics.LogEvent("CompletedTutorial", "tutorial", "tutorial", 1);
        
        DisableHelperAndBubble();
        EnableOrDisableAllMapButtons(true);
        EnableAllMapAnimations();
        GlobalManager.instance.firstPlayThrough = false;
        GlobalManager.instance.topBarHomebutton.enabled = true;
        invitationPopUpButton.enabled = true;
        GlobalManager.instance.feedBackButton.SetActive(true);
        // The challenge view is switched on around the loop that re-enables every challenge entry,
        // then switched off again, so it ends hidden.
        if (GlobalManager.instance.challengeView.activeSelf == false)
        {
            GlobalManager.instance.challengeView.SetActive(true);
        }
        ChallengeViewNew.instance.ActivateBoostAndInvitationButtons(true);
        inviLaterButton.enabled = true;
        GlobalManager.instance.challengeView.SetActive(true);
        for (int i = 0; i < ChallengeViewNew.instance.challengesParent.childCount; i++)
        {
            ChallengeViewNew.instance.challengesParent.GetChild(i).GetComponent<Button>().enabled = true;
        }
        GlobalManager.instance.challengeView.SetActive(false);
		// Together with the save below, this marks the tutorial as finished.
		PlayerPrefs.SetString("finalStage", "final");
		PlayerPrefs.Save();
        blackMask.SetActive(false);
        GlobalManager.instance.challengeView.SetActive(false);
        IAPManager.instance.starterPackMapIcon.SetActive(true);
        GlobalManager.instance.levelIndicatorButton.enabled = true;
        SetTopBarButtons(true);
        GooglePlayServices.instance.SaveGame();
		Integration.instance.finalStageDone = true;
		MapView.instance.mapBoostButton.SetActive(true);


    }

    //=========================== SPECIAL CASES ========================

    public void TutorialFirstTimeBossChallenge()
    {
        // Introduces the first boss challenge: the home button and every model's invite button
        // stay disabled until the answer button is clicked, which stores "bossChallengeExplained"
        // as 1 and enables them again.
        StartCoroutine(ShowDollAndSpeechBubble());
        helperImage.sprite = bossSprite;
        SpeechTextWithButton("I have a job for you! For this job you can choose your favorite model from our roster");
        answerButton.onClick.RemoveAllListeners();
        answerButton.onClick.AddListener(() => TutorialFirstTimeBossChallengeExplained());
        SetChallengeViewButtons(false);


    }

    public void TutorialFirstTimeBossChallengeExplained()
    {
        PlayerPrefs.SetInt("bossChallengeExplained", 1);
        PlayerPrefs.Save();
        DisableHelperAndBubble();
        SetChallengeViewButtons(true);
    }

    public void SetChallengeViewButtons(bool state)
    {
        GlobalManager.instance.topBarHomebutton.enabled = state;
        // Each model object needs an InvitationObject component, or GetComponent returns null and
        // the next access throws.
        foreach (GameObject star in ChallengeViewNew.instance.availableModelsObjects)
            star.GetComponent<InvitationObject>().inviteButton.enabled = state;

    }

    public void EnableOrDisableAllMapButtons(bool state)
    {
        // Covers the four animated map icons, including theater, plus the separate shop, work,
        // portfolio and top-list buttons.
        Animations.instance.workAnimator.GetComponent<Button>().enabled = state;
        Animations.instance.shopAnimator.GetComponent<Button>().enabled = state;
        Animations.instance.ratingAnimator.GetComponent<Button>().enabled = state;
        Animations.instance.theaterAnimator.GetComponent<Button>().enabled = state;

        mapButtonShop.enabled = state;
        mapButtonWork.enabled = state;

		portfolioButton.enabled = state;
		topListButton.enabled = state;

    }

    public void EnableAllMapAnimations()
    {
        // Toggling each icon inactive and active restarts its Animator; theater is not restarted
        // here.
        Animations.instance.workAnimator.gameObject.SetActive(false);
        Animations.instance.workAnimator.gameObject.SetActive(true);
        Animations.instance.shopAnimator.gameObject.SetActive(false);
        Animations.instance.shopAnimator.gameObject.SetActive(true);
        Animations.instance.ratingAnimator.gameObject.SetActive(false);
        Animations.instance.ratingAnimator.gameObject.SetActive(true);
        Animations.instance.StartAnimations();
    }

    public void DisableAllMapAnimations()
    {
        // All four icons are deactivated but only three come back, so the theater icon stays
        // hidden until something else activates it.
        Animations.instance.workAnimator.gameObject.SetActive(false);
        Animations.instance.shopAnimator.gameObject.SetActive(false);
        Animations.instance.theaterAnimator.gameObject.SetActive(false);
        Animations.instance.ratingAnimator.gameObject.SetActive(false);

        Animations.instance.workAnimator.gameObject.SetActive(true);
        Animations.instance.shopAnimator.gameObject.SetActive(true);
        Animations.instance.ratingAnimator.gameObject.SetActive(true);
        Animations.instance.ratingAnimator.StopPlayback();
    }

	public void ItemLockedAction()
    {
        Debug.Log("item locked");
        // Uses speechBubbleText directly without switching the full-text object off, so whichever
        // text object a step left visible stays that way; the answer button then hides only the
        // helper.
        tutorialSeventhStepText.SetActive(false);
        StartCoroutine(ShowDollAndSpeechBubble());
        Speech("You can buy this item when you have enough Fame.");
        answerButton.onClick.RemoveAllListeners();
        answerButton.onClick.AddListener(() => helper.SetActive(false));

    }

	public IEnumerator ShowDollAndSpeechBubble()
	{
		// Hides the image and bubble, then toggles helper and helperObject inactive and active so
		// the entrance restarts from scratch.
		helperObject.GetComponent<Image>().enabled = false;
		helperSpeechBubble.SetActive(false);
        helper.SetActive(false);
        helper.SetActive(true);
        helperObject.SetActive(false);
        helperObject.SetActive(true);
		helperAnim.enabled = false;

		// The new y is relative to the current one: starting at y = 0 it becomes -50, and repeated
		// calls keep lowering it unless the showDoll clip writes the position.
		helperObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2(helperObject.GetComponent<RectTransform> ().anchoredPosition.x, helperObject.GetComponent<RectTransform>().anchoredPosition.y - 50);
		helperAnim.enabled = true;

		if (firstTimeAnimation) 
		{
			helperAnim.SetTrigger ("showDoll");
			firstTimeAnimation = false;
		}

		else
		{
			helperAnim.SetTrigger ("showDoll");
		}

		helperObject.GetComponent<Image> ().enabled = true;


		// The bubble appears 0.4 s after the trigger and the pointer 0.6 s later, 1.0 s in total.
		yield return new WaitForSeconds (0.4f);
		helperSpeechBubble.SetActive(true);
		yield return new WaitForSeconds (0.6f);
		bubblePointer.SetActive (true);
    }

    IEnumerator ShowDailyTask(Quest quest)
    {
        // Shows the helper with the daily task pop-up in place of the bubble, 0.2 s after the
        // showDoll trigger.
        helperSpeechBubble.SetActive(false);
        answerButton.gameObject.SetActive(false);
        helper.SetActive(true);
        helperAnim.SetTrigger("showDoll");
        yield return new WaitForSeconds(0.2f);
        dailyTaskPopUp.SetActive(true);
        dailyTaskDescription.text = quest.description;
        dailyTaskScReward.text = quest.rewards.sc.ToString();
        // With no placeholders, string.Format returns the string as built: an energy price of 5
        // gives "-5".
        dailyTaskEnergy.text = string.Format("-" + quest.price.energy.ToString());
        // The head image download runs as a coroutine on this component and fills the reward image
        // when it finishes.
        StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(quest.rewards.doll.img_head, dailyTaskRewardModelImage));
        dailyTaskGoButton.onClick.RemoveAllListeners();
        // Listeners run in the order they were added: the design view starts on this quest, then
        // the helper and pop-up are hidden.
        dailyTaskGoButton.onClick.AddListener(() => StartCoroutine(DesignView.instance.InitializeDesign(new QuestInfo(quest))));
        dailyTaskGoButton.onClick.AddListener(() => DisableHelperAndBubble());

    }

    /// <summary>
    /// Gives UI events a method without parameters that starts ShowDailyTask with the current daily
    /// task.
    /// </summary>
    public void ShowDailyTaskWrapper()
    {
        StartCoroutine(ShowDailyTask(GlobalManager.instance.dailyTask));
    }

    /// <summary>
    /// Shows the full-width text with no answer button, so the player can't advance by tapping the
    /// helper.
    /// </summary>
    public void SpeechTextFullWithoutButton(string text)
    {
        answerButton.gameObject.SetActive(false);
        speechBubbleText.gameObject.SetActive(false);
        speechBubbleFullText.gameObject.SetActive(true);
        speechBubbleFullText.text = text;
    }

    public void SpeechTextWithButton(string text)
    {
        answerButton.gameObject.SetActive(true);
        speechBubbleText.gameObject.SetActive(true);
        speechBubbleText.text = text;
        speechBubbleFullText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Steps 1 to 13 each pass false here and step 14 passes true.
    /// </summary>
    public void SetTopBarButtons(bool state)
    {
        GlobalManager.instance.levelIndicatorButton.enabled = state;
        GlobalManager.instance.topBarHomebutton.enabled = state;
        GlobalManager.instance.topBar_energyPopUpButton.enabled = state;
        GlobalManager.instance.topBar_hcIapButton.enabled = state;
    }

}
