/*
 * Runs a rating screen where the player picks the better of two entries in each duel pair of a
 * challenge. Init fetches the duel through Integration, loads the background and the first pair,
 * and shows the screen. Each choice in ChooseWinner posts a PostRating with winner and loser save
 * ids, shows the winner box for two seconds and loads the next pair through InitializeRating.
 * After the last pair, the reward popup appears. The fields duel, currentDuel, currentDuelPair and
 * canChoose carry this progress between calls, and InitButtons must run before InitializeRating
 * because it fills the buttons array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using DG.Tweening;
using Random = UnityEngine.Random;

public class RatingView : MonoBehaviour {

    public static RatingView instance;
	public Image doll1, doll2;
    public List<DuelPair> duelPairs;

    public Button leftHeartButton;
    public Button rightHeartButton;
    public int currentDuel = 0;
    private Duel duel;

    public bool buttonsInitialized = false;
    public List<DuelPair> duels;
    public List<Sprite> duelSprites = new List<Sprite>();
    public GameObject duelPrefab;
    public Transform duelParent;
    public int index;
    public GameObject loading1, loading2;
    public bool canChoose = false;

    [Header("Animations")]
    public AnimationCurve ballCurve;
    public float ballSpeed;


    public Transform ballsToTheRightParent;
    public RectTransform[] ballsToTheRight;
    public Transform ballsToTheLeftParent;
    public RectTransform[] ballsToTheLeft;

    public AnimationCurve vsCurve;
    public float vsSpeed;
    public RectTransform middleVsRectTransform;
    private int doll1SaveId,doll2SaveId;
    private PostRating ratingPost;
    private DuelPair currentDuelPair;

    public GameObject rewardPopUp;
    public Text rewardText;
    public Image rewardImage;

    public Animator rewardAnimator;

    [Header("winnerBox")]
    public GameObject darkBackground;
    public GameObject winnerBox;
    public Image winnerProfilePic;
    public Text winnerUsername;
    public Image tempPic1, tempPic2;

    public Image background;

    public Button doll1Button, doll2Button;
    public Text currentRatingChallengeDescriptionText;
    private Button[] buttons;

    public GameObject tutorialRewardButton;
    public GameObject afterTutorialRewardButtons;

    public Sprite questionMarkModel;

    /// <summary>
    /// Counts InitializeRating calls so that assets are unloaded every third pair.
    /// </summary>
    private int times_initialized = 0;


    // Use this for initialization
    private void Awake()
    {
        // One loop sized by the right parent fills both arrays, so the left parent needs exactly
        // as many children.
        ballsToTheRight = new RectTransform[ballsToTheRightParent.childCount];
        ballsToTheLeft = new RectTransform[ballsToTheLeftParent.childCount];

        for (int i = 0; i < ballsToTheRightParent.childCount; i++)
        {
            ballsToTheRight[i] = ballsToTheRightParent.GetChild(i).GetComponent<RectTransform>();
            ballsToTheLeft[i] = ballsToTheLeftParent.GetChild(i).GetComponent<RectTransform>();
        }

        instance = this;
    }


    public void InitWrapper () {
        StartCoroutine(Init());

	}

    public IEnumerator Init () {
        darkBackground.SetActive(false);
        if (GlobalManager.instance.firstPlayThrough)
        {
            HelperManager.instance.DisableHelperAndBubble();
            tutorialRewardButton.SetActive(true);
            afterTutorialRewardButtons.SetActive(false);
        }
        else
        {
            tutorialRewardButton.SetActive(false);
            afterTutorialRewardButtons.SetActive(true);
        }

        rewardPopUp.SetActive(false);

        // The buttonsInitialized guard makes repeat runs of Init safe, because listeners are not
        // added twice.
        InitButtons();
        background.enabled = true;
        SpriteParser.instance.loadingScreen.SetActive(true);

        yield return StartCoroutine(Integration.instance.GetRatings());

        duel = Integration.instance.duel;

        currentRatingChallengeDescriptionText.text = duel.challenge.description;

        index = 0;

        if (duel.duelPairList.Count > 0)
        {
            // The first pair loads without waiting, while the background download is awaited. The
            // screen can therefore appear while the dolls still show their loading indicators.
            StartCoroutine(InitializeRating(duel.duelPairList[index]));
            
            yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponent(duel.challenge.img_bg, background));

            ScreenManager.instance.ShowRatingsView();
            SpriteParser.instance.loadingScreen.SetActive(false);

            if (GlobalManager.instance.firstPlayThrough)
            {
                HelperManager.instance.blackMask.SetActive(false);
                Animations.instance.ratingAnimator.transform.SetParent(HelperManager.instance.gameCanvas.transform.GetChild(1).transform);
                Animations.instance.ratingAnimator.transform.SetSiblingIndex(1);
            }
        }
        else
        {
            SpriteParser.instance.loadingScreen.SetActive(false);
            Debug.Log("no ratings");
        }
    }
    
    public void InitButtons ()
    {
        if (!buttonsInitialized)
        {
            // ChooseWinner tells the sides apart by the sender's tag. The doll buttons therefore
            // pass the heart button objects, not themselves.
            leftHeartButton.onClick.AddListener(() =>
            {
                ChooseWinner(leftHeartButton.gameObject);
            });

            rightHeartButton.onClick.AddListener(() =>
            {
                ChooseWinner(rightHeartButton.gameObject);
            });

            doll1Button.onClick.AddListener(() =>
            {
                ChooseWinner(leftHeartButton.gameObject);
            });

            doll2Button.onClick.AddListener(() =>
            {
                ChooseWinner(rightHeartButton.gameObject);
            });

            buttons = new Button[4];
            buttons[0] = leftHeartButton;
            buttons[1] = rightHeartButton;
            buttons[2] = doll1Button;
            buttons[3] = doll2Button;

            buttonsInitialized = true;
        }
    }

    public IEnumerator InitializeRating (DuelPair duel)
    {
        times_initialized++;
        // The counter runs 1, 2, 3, and on the third call assets are unloaded and the count
        // returns to 0.
        if (times_initialized > 2)
        {
            Resources.UnloadUnusedAssets();
            times_initialized = 0;
        }
        // StartCoroutine runs this code at once, before the first yield. A choice made during
        // ChooseWinner therefore blocks further clicks until the next pair's images have loaded.
        canChoose = false;

        StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentWithLoading(duel.entryOne.img_doll, doll1, loading1));
        // The circular heads go into hidden temp images, which ChooseWinner copies into the winner
        // box.
        StartCoroutine(SpriteParser.instance.DownloadImgToImageComponent(duel.entryOne.head_circular, tempPic1));
        StartCoroutine(SpriteParser.instance.DownloadImgToImageComponent(duel.entryTwo.head_circular, tempPic2));
        // Only the second doll download is awaited. The other three run alongside it and may still
        // be unfinished when choosing is re-enabled.
        yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentWithLoading(duel.entryTwo.img_doll, doll2, loading2));
        
        currentDuelPair = duel;

        for (int i = 0; i < buttons.Length; i++)
        {
            // Buttons are enabled again here because ShowRewards disables them at the end of a
            // round.
            buttons[i].enabled = true;
        }
        canChoose = true;

    }

    public void ChooseWinner(GameObject sender) {

        if (canChoose) {

            // Counts the pairs left after the current one. For example, with 3 pairs and
            // currentDuel at 2, the result is 3 - 2 - 1 = 0, so the rating is posted with is_last
            // set.
            int difference = duel.duelPairList.Count - currentDuel - 1;




            if (sender.tag == "LeftHeart") {
                StartCoroutine(BallsAnimation(ballsToTheLeft));
                if (difference == 0)
                {

                    SubmitRating(currentDuelPair.entryOne.save_id, currentDuelPair.entryTwo.save_id, true);
                    ShowWinnerBox();
                    winnerProfilePic.sprite = tempPic1.sprite;
                    winnerUsername.text = currentDuelPair.entryOne.username;

                }
                else if (difference > 0)
                {
                    SubmitRating(currentDuelPair.entryOne.save_id, currentDuelPair.entryTwo.save_id, false);

                    ShowWinnerBox();
                    winnerProfilePic.sprite = tempPic1.sprite;
                    winnerUsername.text = currentDuelPair.entryOne.username;

                }



                // When this is not the last pair, the next one starts loading and the winner box
                // is shown again. Otherwise the rewards follow, and currentDuel goes back to 0 for
                // the next round.
                if (currentDuel < duel.duelPairList.Count -1) {
                    currentDuel++;
                    StartCoroutine(InitializeRating(duel.duelPairList[currentDuel]));
                    ShowWinnerBox();
                    winnerProfilePic.sprite = tempPic1.sprite;
                    winnerUsername.text = currentDuelPair.entryOne.username;

                }
                else {
                    StartCoroutine(ShowRewards());
                    currentDuel = 0;
                }
            }
            else if (sender.tag == "RightHeart") {

                // Mirrors the left branch with the entries swapped, so entryTwo is the winner and
                // entryOne the loser.
                StartCoroutine(BallsAnimation(ballsToTheRight));

                if (difference == 0)
                {

                    SubmitRating(currentDuelPair.entryTwo.save_id, currentDuelPair.entryOne.save_id, true);
                    ShowWinnerBox();
                    winnerProfilePic.sprite = tempPic2.sprite;
                    winnerUsername.text = currentDuelPair.entryTwo.username;

                }
                else if(difference > 0)
                {
                    SubmitRating(currentDuelPair.entryTwo.save_id,currentDuelPair.entryOne.save_id, false);
                    ShowWinnerBox();
                    winnerProfilePic.sprite = tempPic2.sprite;
                    winnerUsername.text = currentDuelPair.entryTwo.username;

                }





                if (currentDuel < duel.duelPairList.Count-1) {
                    currentDuel++;
                    StartCoroutine(InitializeRating(duel.duelPairList[currentDuel]));
                    ShowWinnerBox();
                    winnerProfilePic.sprite = tempPic2.sprite;
                    winnerUsername.text = currentDuelPair.entryTwo.username;

                }
                else {
                    StartCoroutine(ShowRewards());
                    currentDuel = 0;
                }


            }
        }
    }

    /// <summary>
    /// Builds one rating payload from the current challenge id and the user's cid, then hands it to
    /// Integration to send.
    /// </summary>
    public void SubmitRating (int winnerId, int loserId, bool isLast)
    {
        PostRating ratingPost = new PostRating();
        ratingPost.challenge_id = duel.challenge.challenge_id;
        ratingPost.winner_save_id = winnerId;
        ratingPost.loser_save_id = loserId;
        ratingPost.cid = Integration.instance.usercid;

        if (isLast)
        {
            ratingPost.is_last = true;
        }
        else
        {
            ratingPost.is_last = false;
        }


        Integration.instance.PostRatingResult(ratingPost);
    }

    public void ShowWinnerBox()
    {
        darkBackground.SetActive(true);
        winnerBox.SetActive(true);

        // The winner's picture grows from zero to full size over 0.7 seconds, and the OutBack ease
        // makes it overshoot slightly.
        RectTransform rectTransform = winnerProfilePic.GetComponent<RectTransform>();
        rectTransform.localScale = Vector3.zero;
        rectTransform.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack);
        winnerProfilePic.preserveAspect = true;

        tempPic1.enabled = false;
        tempPic2.enabled = false;
        // Invoke looks the method up by its name string, so renaming DisableWinnerBox silently
        // stops the box from closing.
        Invoke("DisableWinnerBox", 2);
    }

    public void DisableWinnerBox()
    {
        darkBackground.SetActive(false);
        winnerBox.SetActive(false);
        // Puts the question-mark placeholder back so the next winner box never shows a stale
        // picture.
        winnerProfilePic.sprite = questionMarkModel;



       
    }

    public IEnumerator BallsAnimation(RectTransform[] transforms)
    {
        // This resets the shared index field, which Init also sets.
        index = 0;
        for (int i = index; i < transforms.Length; i++)
        {
            // Each ball grows from 1 to 1.5 in turn, one after another, and the middle VS sign
            // then pulses from 0.8 to 1.2. ResetGraphics then returns everything to scale 1.
            yield return StartCoroutine(Animations.instance.ScaleRectTransform(transforms[i], ballCurve, new Vector3(1,1,1), new Vector3(1.5f,1.5f,1.5f), ballSpeed));
        }

        yield return StartCoroutine(Animations.instance.ScaleRectTransform(middleVsRectTransform, vsCurve, new Vector3(0.8f,0.8f,0.8f), new Vector3(1.2f,1.2f,1.2f), vsSpeed));
        ResetGraphics();
    }

    public void ResetGraphics ()
    {

        foreach (RectTransform rectTransform in ballsToTheLeft)
        {
            rectTransform.localScale = Vector3.one;
        }

        foreach (RectTransform rectTransform in ballsToTheRight)
        {
            rectTransform.localScale = Vector3.one;
        }

        middleVsRectTransform.localScale = Vector3.one;
    }
    public IEnumerator ShowRewards ()
    {
        // The two-second wait lines up with the winner box, which closes after two seconds.
        yield return new WaitForSeconds(2);
        darkBackground.SetActive(true);
        ScreenManager.instance.googleAnalytics.LogScreen("RatingReward");
        rewardPopUp.SetActive(true);
        rewardText.text = duel.reward.sc.ToString();

        rewardAnimator.SetTrigger("reward");
        // Disabling every choice button stops further ratings until InitializeRating enables them
        // again.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].enabled = false;
        }

        yield return null;
    }
    public void RewardOk()
    {
        // During the first playthrough, the tutorial takes over and the popup stays open.
        // Otherwise stats are refreshed and the player returns to the map.
        if (GlobalManager.instance.firstPlayThrough)
        {
            HelperManager.instance.TutorialTwelvethStep();
        }
        else{
            StartCoroutine(Integration.instance.GetStats());
            rewardPopUp.SetActive(false);
            background.enabled = false;
            ScreenManager.instance.ShowMapView();
            ScreenManager.instance.googleAnalytics.LogEvent("RateReward", "normalReward", "reward", 1);
        }

        Resources.UnloadUnusedAssets();
    }

    public void ClaimTripleRewards()
    {
        ScreenManager.instance.googleAnalytics.LogEvent("RateReward", "tripleReward", "reward", 1);
        // The popup is not closed here. Only the event is logged and the boost request is handed
        // to HyprMediateManager.
        HyprMediateManager.instance.RatingBoost();
    }
}
