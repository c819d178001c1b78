/*
 * Builds and runs the challenge list screen. InitWrapper checks that dolls are available. GetChlg
 * then fetches challenges behind a loading screen, and InitializeChallengeList creates one list
 * entry per open challenge, starts its background download and countdown coroutines, wires its
 * buttons and selects the first entry. Selecting an entry stores it as GlobalManager's current
 * challenge and switches the panels by its state string. An open challenge that has its own doll
 * goes straight to the design view; otherwise the user first picks a doll from a popup. The
 * entries dictionary, the sprite cache and the userInChallengeView flag are shared by these
 * coroutines, and Awake must run first because it sets instance and records the tablet's resting
 * position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeListView : MonoBehaviour
{
    /// <summary>
    /// Maps challenge_id to its instantiated list entry. Dictionary.Add throws if two challenges in
    /// the list share an id, so the dictionary is cleared by ResetChallengeListView before each
    /// rebuild.
    /// </summary>
    public Dictionary<int, GameObject> currentlyDownloadedChallenges = new Dictionary<int, GameObject>();
    /// <summary>
    /// Caches the celebrity doll sprite per challenge_id, so selecting the same challenge again
    /// skips the download. ResetChallengeListView does not clear it, so cached sprites outlive list
    /// rebuilds.
    /// </summary>
    public Dictionary<int, Sprite> downloadedSprites = new Dictionary<int, Sprite>();
    /// <summary>
    /// Set in Awake; if several instances exist, the last one to wake wins.
    /// </summary>
    public static ChallengeListView instance;

    #region NonMonobheaviour Variables

    /// <summary>
    /// Target position for the invitation list slide-in in ShowRectWrapper.
    /// </summary>
    private Vector2 viewSpot = Vector2.zero;
    #endregion

    #region  Variables assigned in unity

    public GameObject challengePrefab;
    public Transform challengesParent;
    public Image challengeViewDoll;
    public Image DoublesCelebDoll;
    public Image DoublesUserDoll;
    public Text challengeDescriptionText;

   
    public Button showInvitationListButton;
    public Button playChallengeButton;

    /// <summary>
    /// Caps how many entries InitializeChallengeList builds; 0 means no cap. With a cap of 3 and 10
    /// challenges, three entries are built, downloaded reaches 3, is reset to 0 and the loop
    /// breaks.
    /// </summary>
    public int ChallengesToDownload = 0;
    public int downloaded = 0;

    /// <summary>
    /// Indexed with Random.Range(0, 5), whose integer form excludes the upper bound, so indices 0
    /// to 4 are used and at least five colors are needed.
    /// </summary>
    public Color[] challengeColors;
    /// <summary>
    /// Indexed with Random.Range(0, 3), so at least three frames are needed.
    /// </summary>
    public Sprite[] frames;

    public GameObject dollLoadingCircle;

    public RectTransform scrollRectContainer;
    public Button goToChallengeButton;

    public GameObject invitationsList;
    public RectTransform invitationsRectTransform;

    public RectTransform tabletRectTransform;
    public RectTransform sideBarRectTransform;

    public bool ChallengesInitialized = false;

    public ChallengeInfo firstChallengeInfo;
    public GameObject invitationListObject;
    public GameObject availableModelsPopUpObject;
    public Transform availableModelsParent;
    public GameObject availableModelPrefab;
    public Text xpRewardInfoText;
    public Text scRewardInfoText;
    public Text hcRewardInfoText;
    public GameObject darkBackground;
    public GameObject doubleDollsContainer;
    public GameObject singleDollContainer;
    public GameObject singleDollLoadingCircle;
    public GameObject doubleDollLoadingCircle;
    public List<GameObject> availableModelsObjects = new List<GameObject>();
    public Text aTierRewardText;
    public Text bTierRewardText;
    public Text cTierRewardText;
    public bool userInChallengeView = false;

    public GameObject challengeDescriptionsIfOpen;
    public GameObject challengeDescriptionsIfLocked;
    public GameObject challengeDescriptionsIfDollLocked;

    public Image dollLockedImage;

    public Text timerText;

    public GameObject noDollPopUP;

    #region Animations Variables

    [Header("Animations")]
    public AnimationCurve invitationListAnimationCurve;
    public float invitationListAnimationSpeed = 0f;
    public Vector2 invitationListhideSpot;

    [Space(2)]
    public AnimationCurve tabletAnimationCurve;
    public float tabletAnimationSpeed = 0f;
    /// <summary>
    /// Filled in Awake from the tablet's position as placed in the scene, before the tablet is
    /// moved to its hide spot.
    /// </summary>
    Vector2 tabletViewSpot;
    public Vector2 tabletHideSpot;
    
    [Space(2)]
    public AnimationCurve sideBarAnimationCurve;
    public float sideBarAnimationSpeed = 0f;
    Vector2 sideBarViewSpot;
    public Vector2 sideBarHideSpot;
    
    #endregion


    #endregion

    [SerializeField]
    private int texturesDestroyed = 0;
    /// <summary>
    /// Number of destroyed background textures between Resources.UnloadUnusedAssets calls in
    /// DeleteChallenges.
    /// </summary>
    private int unloadResourcesInterval;

    private ChallengeInfo tempChallengeInfo;
    #region MonoBheaviourMethods

    /// <summary>
    /// Reads the tablet position before overwriting it; reversing these two steps would record the
    /// hide spot as the view spot, and the tablet would then never slide into view.
    /// </summary>
    void Awake()
    {
        instance = this;

        tabletViewSpot = tabletRectTransform.anchoredPosition;

        tabletRectTransform.anchoredPosition = tabletHideSpot;
        sideBarRectTransform.anchoredPosition = sideBarHideSpot;
        tempChallengeInfo = gameObject.AddComponent<ChallengeInfo>();
    }


    #endregion

    #region ChallengeListView Methods

    /// <summary>
    /// With no available dolls, the noDollPopUP is shown and no fetch is started.
    /// </summary>
    public void InitWrapper(){
        if(Integration.instance.availableDolls.Count > 0){
            StartCoroutine(GetChlg());
        } else {
            noDollPopUP.SetActive(true);
        }
    }

    /// <summary>
    /// The open list is cleared before the fetch so GetChallenges fills it fresh. yield return on
    /// the nested coroutine waits for the fetch to finish, so the list is built only after data
    /// arrives and only then is the work view shown.
    /// </summary>
    public IEnumerator GetChlg(){
        Integration.instance.openChallengeList.Clear();
        SpriteParser.instance.loadingScreen.SetActive(true);
        yield return StartCoroutine(Integration.instance.GetChallenges());
        SpriteParser.instance.loadingScreen.SetActive(false);
        InitializeChallengeList();
        ScreenManager.instance.ShowWorkView();
    }

    /// <summary>
    /// ResetChallengeListView runs first so old entries are destroyed and their ids freed before
    /// new ones are added. The scroll height is sized from the full list count even when
    /// ChallengesToDownload limits how many entries are built.
    /// </summary>
    public void InitializeChallengeList()
    {
        userInChallengeView = true;
        ResetChallengeListView();
        CalculateScrollRectHeight();

        // Tracks the first entry built so it can be auto-selected after the loop.
        bool usedFirstChallenge = false;
        singleDollContainer.SetActive(false);
       
                foreach (Challenge chlg in Integration.instance.openChallengeList)
                {
                    GameObject challengeObject = Instantiate(challengePrefab);
                    // Passing false keeps the prefab's local layout values instead of preserving
                    // its world position under the new parent.
                    challengeObject.GetComponent<Transform>().SetParent(challengesParent, false);
                    ChallengeInfo info = challengeObject.GetComponent<ChallengeInfo>();
                    if (!usedFirstChallenge)
                    {
                        firstChallengeInfo = info;
                        usedFirstChallenge = true;
                    }

                    info.challenge_id = chlg.challenge_id;
                    info.description = chlg.description;
                    info.img_bg = chlg.img_bg;
                    info.background = chlg.background;
                   
                    info.prerequisites = chlg.prerequisites;
                    info.price = chlg.price;
                    info.requirements = chlg.requirements;
                    info.rewards_rate = chlg.rewards_rate;
                    info.rewards = chlg.rewards;
                    info.state = chlg.state;
                    info.state_time_left = chlg.state_time_left;
                    info.state_time_max = chlg.state_time_max;
                    info.doll = chlg.doll;

                    info.challengeFrame.sprite = frames[UnityEngine.Random.Range(0, 3)]; 

                    if (info.state == "locked")
                    {
                        info.challengeFrame.color = Color.grey;
                    }
                    else
                    {
                        info.challengeFrame.color = challengeColors[UnityEngine.Random.Range(0, 5)];
                    }

                   
                        StartCoroutine(DownloadBackround(info));

                    // Each pass overwrites this text. Selecting the first entry below sets it
                    // again only when that entry is open.
                    challengeDescriptionText.text = info.description;
                    // Locked entries get a live countdown; all others hide their timer image.
                    if (info.state == "locked")
                        StartCoroutine(ChallengeTimer(info));
                    else
                        info.timer.enabled = false;
                    // info is declared inside the loop, so each lambda captures its own entry. A
                    // click selects the entry and slides the tablet in from its hide spot.
                    info.challengeButton.onClick.AddListener(() => ChallengeViewAsSelectedChallenge(info));
                    info.challengeButton.onClick.AddListener(() => StartCoroutine(Animations.instance.RectTransformAnimationCurve(tabletRectTransform, tabletAnimationCurve, tabletHideSpot, tabletViewSpot, tabletAnimationSpeed)));


                    currentlyDownloadedChallenges.Add(chlg.challenge_id, challengeObject);

                    // Counting happens only when a cap is set; see ChallengesToDownload.
                    if (ChallengesToDownload > 0)
                    {
                        downloaded++;
                        if (downloaded == ChallengesToDownload)
                        {
                            downloaded = 0;
                            break;
                        }
                    }
                }
                            // The sidebar slides in after the loop, even when no entries were
                            // built.
                            StartCoroutine(Animations.instance.RectTransformAnimationCurve(sideBarRectTransform,sideBarAnimationCurve, sideBarHideSpot, sideBarViewSpot,sideBarAnimationSpeed));
        // When at least one entry exists, the first is selected and the tablet animates in, as if
        // the user had clicked it.
        if (usedFirstChallenge)
        {
             GameObject temp = currentlyDownloadedChallenges[firstChallengeInfo.challenge_id];
                            ChallengeViewAsSelectedChallenge(temp.GetComponent<ChallengeInfo>());
                            StartCoroutine(Animations.instance.RectTransformAnimationCurve(tabletRectTransform, tabletAnimationCurve, tabletHideSpot, tabletViewSpot, tabletAnimationSpeed));
        }
                            

        ChallengesInitialized = true;

    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException if challengeID has no entry. Only locked
    /// entries get a new countdown.
    /// </summary>
    private void UpdateChallenge(int challengeID)
    {
        ChallengeInfo info = currentlyDownloadedChallenges[challengeID].GetComponent<ChallengeInfo>();
        if(info.state== "locked" )
            StartCoroutine(ChallengeTimer(info));
    }

    /// <summary>
    /// Ticks once a second until the count reaches zero or userInChallengeView turns false. For
    /// example, with state_time_left 120 and state_time_max 600, the first tick gives 119 seconds,
    /// a fill of 119/600 ≈ 0.198 and a text of 119/60 = 1 by integer division, so "1 minutes". If
    /// state_time_left starts at 0 or below, the loop is skipped and the entry opens at once.
    /// </summary>
    public IEnumerator ChallengeTimer(ChallengeInfo info)
    {
        int secondsToOpen = info.state_time_left;

        int maxSeconds = info.state_time_max;

        float ratio = 0f;

        while (userInChallengeView && secondsToOpen > 0)
        {
            yield return new WaitForSeconds(1);
            // Unity's overloaded == returns true for a destroyed component, so the countdown stops
            // once ResetChallengeListView or DeleteChallenges destroys the entry.
            if (info == null)
                yield break;
            secondsToOpen--;

            ratio = ((float)secondsToOpen) / ((float)maxSeconds);
            // The shared timer text is updated only for the currently selected challenge, so
            // background countdowns do not overwrite it.
            if (info == GlobalManager.instance.currentlyOnGoingChallengeInfo)
            {
                timerText.text = ("Challenge will open in " + (secondsToOpen / 60).ToString() + " minutes");
            }
            info.timer.fillAmount = ratio;

            if (secondsToOpen < 1){
                info.state = "open";
                break;
            }
        }
        // Reached only after a full countdown, not when leaving the view stopped the loop early.
        // All listeners are replaced, so an opened entry's click selects it but no longer triggers
        // the tablet slide.
        if (secondsToOpen < 1)
        {
            info.state = "open";
            info.challengeFrame.color = challengeColors[UnityEngine.Random.Range(0, 5)];
            info.challengeButton.onClick.RemoveAllListeners();
            info.challengeButton.onClick.AddListener(() => ChallengeViewAsSelectedChallenge(info));
        }
    }

    /// <summary>
    /// Hides the image and shows the spinner while downloading. The result is cached under the
    /// challenge id rather than the doll id, and only on the first download.
    /// </summary>
    public IEnumerator DownloadDoll(ChallengeInfo info, Image img, GameObject loadingCircle)
    {
        
        img.enabled= false;
        loadingCircle.SetActive(true);
        print(info.doll.img_default);
        yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponent(info.doll.img_default, img));
        if (!downloadedSprites.ContainsKey(info.challenge_id))
        {
            downloadedSprites.Add(info.challenge_id, img.sprite);
        }
         
        loadingCircle.SetActive(false);
         img.enabled = true;
    }

    /// <summary>
    /// Hides the invitation list, resets the doll image and snaps the tablet and invitation list to
    /// their hide spots. DestroyImmediate frees each popup texture at once, while Destroy on the
    /// GameObjects is deferred to the end of the frame.
    /// </summary>
    public void ResetChallengeListView()
    {


        invitationListObject.SetActive(false);
        challengeViewDoll.gameObject.SetActive(true);
        challengeViewDoll.sprite = null;
        challengeViewDoll.enabled = true;
        tabletRectTransform.anchoredPosition = tabletHideSpot;
        invitationsRectTransform.anchoredPosition = invitationListhideSpot;

        foreach (GameObject obj in availableModelsObjects)
        {
            DestroyImmediate(obj.GetComponent<InvitationObject>().modelImage.mainTexture);
            Destroy(obj);
        }

        availableModelsObjects.Clear();

        foreach (GameObject chlgObj  in currentlyDownloadedChallenges.Values)
        {
            Destroy(chlgObj);
        }

        currentlyDownloadedChallenges.Clear();
        // Clears the cap counter so the next build starts counting from zero.
        downloaded = 0;

    }
     
    /// <summary>
    /// Only entries whose background already has a texture are destroyed and counted here; the
    /// dictionary is cleared afterwards in any case.
    /// </summary>
    public void DeleteChallenges()
    {


        foreach (GameObject gO in currentlyDownloadedChallenges.Values)
        {
           

            if (gO.GetComponent<ChallengeInfo>().challengeBackround.mainTexture != null)
            {

                DestroyImmediate(gO.GetComponent<ChallengeInfo>().challengeBackround.mainTexture);
                Destroy(gO);
                texturesDestroyed++;
            }

            // When the destroyed-texture count reaches the interval, unused assets are unloaded
            // and the count restarts.
            if (texturesDestroyed == unloadResourcesInterval)
            {
                Resources.UnloadUnusedAssets();
                texturesDestroyed = 0;
            }

        }
        currentlyDownloadedChallenges.Clear();
    }

    /// <summary>
    /// Removes old listeners first so the invitation button acts only on this challenge. The global
    /// current challenge set here is also read by ChallengeTimer and
    /// ModifyChallengeWithChosenAvailableModel. A state other than open, locked or doll_locked
    /// leaves both doll containers hidden and the description panels unchanged.
    /// </summary>
    public void ChallengeViewAsSelectedChallenge(ChallengeInfo info)
    {
        
        showInvitationListButton.onClick.RemoveAllListeners();
        GlobalManager.instance.currentlyOnGoingChallengeInfo = info;
       singleDollContainer.SetActive(false);
       doubleDollsContainer.SetActive(false);

        if (info.state == "open")
        {
            challengeDescriptionsIfOpen.SetActive(true);
            challengeDescriptionsIfLocked.SetActive(false);
            challengeDescriptionsIfDollLocked.SetActive(false);

            challengeDescriptionText.text = info.description;
            xpRewardInfoText.text = info.rewards.exp.ToString();
            scRewardInfoText.text = info.rewards.sc.ToString();
            hcRewardInfoText.text = info.rewards.hc.ToString();

            // Tier A shows an sc-hc range, for example sc 100 and hc 5 give "100-5"; tier B shows
            // only hc and tier C only sc.
            aTierRewardText.text = info.rewards_rate.a.sc.ToString() + "-" + info.rewards_rate.a.hc.ToString();
            bTierRewardText.text = info.rewards_rate.b.hc.ToString();
            cTierRewardText.text = info.rewards_rate.c.sc.ToString();

            // A challenge with its own doll shows the celebrity doll beside the user's doll, and
            // its button goes straight to the design view.
            if (info.doll != null)
            {
                doubleDollsContainer.SetActive(true);
                singleDollContainer.SetActive(false);

                showInvitationListButton.onClick.RemoveAllListeners();
                showInvitationListButton.onClick.AddListener(() => ChallengeViewGoButtonWrapper(info));
              
                if (downloadedSprites.ContainsKey(info.challenge_id))
                {
                    DoublesCelebDoll.sprite = downloadedSprites[info.challenge_id];

                }
                else
                {

                    StartCoroutine(DownloadDoll(info, DoublesCelebDoll, doubleDollLoadingCircle));
                }
                // The user's doll is copied only if the home view has already loaded one.
                if (HomeView.instance.questViewDoll.sprite!=null)
                {
                    DoublesUserDoll.sprite = HomeView.instance.questViewDoll.sprite;
                }

                challengeViewDoll.enabled = false;
            }

            else
            {
                doubleDollsContainer.SetActive(false);
                singleDollContainer.SetActive(true);
                if (HomeView.instance.questViewDoll.sprite != null)
                {
                    challengeViewDoll.sprite = HomeView.instance.questViewDoll.sprite;
                    challengeViewDoll.enabled = true;
                }

                showInvitationListButton.onClick.RemoveAllListeners();
                showInvitationListButton.onClick.AddListener(() => ShowAvailableDollsPopUp(info));

            }
        }
        else if (info.state == "locked")
        {
            challengeDescriptionsIfOpen.SetActive(false);
            challengeDescriptionsIfLocked.SetActive(true);
            challengeDescriptionsIfDollLocked.SetActive(false);

            doubleDollsContainer.SetActive(false);
            singleDollContainer.SetActive(true);
            showInvitationListButton.onClick.RemoveAllListeners();
        }
        else if(info.state== "doll_locked")
        {
            print("doll Locked");
            challengeDescriptionsIfOpen.SetActive(false);
            challengeDescriptionsIfLocked.SetActive(false);
            challengeDescriptionsIfDollLocked.SetActive(true);
            StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(info.doll.img_head,dollLockedImage));
        }

       
    }

    /// <summary>
    /// Activates the invitation list and slides the given rect from invitationListhideSpot to
    /// viewSpot.
    /// </summary>
    public void ShowRectWrapper(RectTransform rect)
    {
        invitationListObject.SetActive(true);
        StartCoroutine(Animations.instance.RectTransformAnimationCurve(rect, invitationListAnimationCurve, invitationListhideSpot, viewSpot, invitationListAnimationSpeed));
    }

    /// <summary>
    /// Builds one picker entry per available doll. Entries are tracked in availableModelsObjects so
    /// ResetChallengeListView can destroy them and their textures.
    /// </summary>
    public void ShowAvailableDollsPopUp(ChallengeInfo chlgInfo)
    {
        print("lsdkjf");
        darkBackground.SetActive(true);
        availableModelsPopUpObject.SetActive(true);

        foreach (Doll doll in Integration.instance.availableDolls)
        {
            
            GameObject temp = Instantiate(availableModelPrefab);
            temp.transform.SetParent(availableModelsParent, false);

            InvitationObject iO = temp.GetComponent<InvitationObject>();
            
            StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(doll.img_head, iO.modelImage));
            iO.modelName.text = doll.doll_name;
            iO.Urll = doll.img_doll;
            iO.dolli_id = (int)doll.doll_id;
            iO.inviteButton.onClick.RemoveAllListeners();
            iO.height = (int)doll.height;
            // iO is declared per iteration, and its fields are read when the button is clicked, so
            // each button invites its own doll.
            iO.inviteButton.onClick.AddListener(() => ModifyChallengeWithChosenAvailableModel(chlgInfo, iO.dolli_id, iO.Urll,iO.height));
            availableModelsObjects.Add(temp);
        }
    }

    /// <summary>
    /// Replaces the challenge's doll with a new Doll built from the picked values, then copies
    /// items from the first available doll with the same id. If none matches, items stay at the
    /// Doll default.
    /// </summary>
    public void ModifyChallengeWithChosenAvailableModel(ChallengeInfo info, int dollId, string url, int dollHeight)
    {
        
        Doll tempDoll = new Doll();
        info.doll = tempDoll;
        info.doll.doll_id = dollId;
        info.doll.img_doll = url;
        info.doll.height = dollHeight;

        GlobalManager.instance.currentlyOnGoingChallengeInfo.doll.doll_id = dollId;

       

        if (Integration.instance.availableDolls != null && Integration.instance.availableDolls.Count > 0)
        {
            foreach (Doll doll in Integration.instance.availableDolls)
            {
                if (doll.doll_id == info.doll.doll_id)
                {
                    info.doll.items = doll.items;
                    break;
                }
            }
        }

        ChallengeViewGoButtonWrapper(info);
    }

    /// <summary>
    /// A void wrapper so the coroutine can be used as a button listener.
    /// </summary>
    public void ChallengeViewGoButtonWrapper(ChallengeInfo info)
    {
        StartCoroutine(ChallengeViewGoButton(info));

    }

    /// <summary>
    /// Waits for DesignView to finish initializing before hiding the doll and popup and switching
    /// screens.
    /// </summary>
    public  IEnumerator ChallengeViewGoButton(ChallengeInfo info)
    {
        yield return StartCoroutine(DesignView.instance.InitializeDesign(info));
         
        challengeViewDoll.gameObject.SetActive(false);

        darkBackground.SetActive(false);
        ScreenManager.instance.ShowDesignView();
        availableModelsPopUpObject.SetActive(false);
    }

    /// <summary>
    /// Once the thumbnail download finishes, hides the entry's spinner and shows the background.
    /// </summary>
    public IEnumerator DownloadBackround(ChallengeInfo info)
    {
        yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponent(info.background.img_background_thumb, info.challengeBackround));
        info.loadingAnimation.SetActive(false);
         info.challengeBackround.enabled = true;
    }

    /// <summary>
    /// Each entry counts half its prefab minHeight plus a 5-unit gap, with 30 extra. With minHeight
    /// 200 and 10 challenges this gives 100 × 10 + (50 + 30) = 1080, and setting offsetMin.y to
    /// -1080 pushes the container's bottom edge down by that amount. An empty list gives 30.
    /// </summary>
    public void CalculateScrollRectHeight()
    {

        float challengePrefabHeight = challengePrefab.GetComponent<LayoutElement>().minHeight / 2;
        int challengesCount = Integration.instance.openChallengeList.Count;
        int gap = 5 * challengesCount + 30;

        float scrollRectHeight = (challengePrefabHeight * challengesCount) + gap;

        scrollRectContainer.offsetMin = new Vector2(scrollRectContainer.offsetMin.x, -scrollRectHeight);
    }

    #endregion
}
