/*
 * Switches between the game's full-screen UI views and runs the enter and leave hooks of each one.
 * Each Show method first checks that no switch is under way and that the view is not already
 * current. It then starts ViewTransition to move the outgoing view aside and place the new one,
 * and calls LastStateCheck and SetCurrentState while the outgoing state is still current.
 * ArrangeViews turns off the Canvas and raycaster of every other view, so only the shown view
 * renders and takes input. A static instance gives other scripts access.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
[ExecuteInEditMode]
public class ScreenManager : MonoBehaviour
{
    /// <summary>
    /// Seeded in Awake so that Peek in ViewTransition always has a top to compare against; Peek on
    /// an empty Stack throws.
    /// </summary>
    public Stack<RectTransform> viewStack = new Stack<RectTransform>();
    /// <summary>
    /// Every state passed to SetCurrentState is pushed here, including repeats.
    /// </summary>
    public Stack<State>stateStack = new Stack<State>();
    public State currentState;
    public GameObject mainView;
    public GameObject challengeView;
    public Vector3 mainViewPosition;
    public Vector3 challengeViewPosition;
    public float speed;
    /// <summary>
    /// Set by TransitionOn and cleared by ViewTransitionWrapper. It is separate from inTransition.
    /// </summary>
    public bool transition;
    public Animator screenAnim;
    public Vector2 challengeViewTargetPosition;
    public Vector2 challengeViewStartingPosition;
    RectTransform challengeViewRect;
    RectTransform mainViewRect;
    public bool debug;
    public Vector2 inViewPosition;
    public RectTransform mapView;
    public RectTransform shopView;
    public RectTransform designView;
    public RectTransform previewClothesView;
    public RectTransform homeView;
    public RectTransform magazineView;
    public RectTransform movieTheaterView;
    public RectTransform workView;
    public RectTransform rateALookList;
    public RectTransform challengesList;
    public RectTransform portfolioView;
    public RectTransform ratingsView;
    public RectTransform dollView;
    public RectTransform rewardView;
    public RectTransform avatarGeneratorView;
    public RectTransform gameLogoView;
    public RectTransform topListView;
    public RectTransform shopItemsView;
    public Vector2 transitionFromRightPosition;
    public Vector2 transitionFromLeftPosition;
    public RectTransform currentView;
    /// <summary>
    /// True only during the one frame ViewTransition waits. While it is set, every Show method
    /// except ShowRatingsView ignores calls.
    /// </summary>
    public bool inTransition;
    public static ScreenManager instance;
    public Animator buildingAnim;
    /// <summary>
    /// These are the views ArrangeViews may hide. They are matched by GameObject name, so each name
    /// must be unique for the right ones to stay visible.
    /// </summary>
    public RectTransform[] views;
    public GoogleAnalyticsV3 googleAnalytics;
    public GameObject notificationsPopUp;
    public GameObject tutorialPopUp;
    public GameObject IAPWindow;
    public bool secondTimeToMap;
    public enum State
    {
        MapView,
        ShopView,
        DesignView,
        PreviewClothesView,
        HomeView,
        MagazineView,
        WorkView,
        RatingView,
        RewardView,
        PortfolioView,
        AvatarGeneratorView,
        GameLogoView,
        TopListView,
        ShopItemsView,
    }
    void Awake()
    {
        // Sets the starting view and stacks but not currentState, which keeps its serialized or
        // default value.
        instance = this;
        viewStack.Push(gameLogoView);
        stateStack.Push(State.GameLogoView);
        currentView = gameLogoView;
    }
    void Start()
    {
        challengeViewRect = challengeView.GetComponent<RectTransform>();
        mainViewRect = mainView.GetComponent<RectTransform>();
        inViewPosition = Vector2.zero;
    }
    public void SetCurrentState(RectTransform viewToSet, State stateToSet)
    {
        // Checks against currentState handle the view being left and checks against stateToSet
        // handle the view being entered. All of them must run before currentState is overwritten
        // below.
        if (currentState == State.WorkView)
        {
            ChallengeViewNew.instance.ClearAvailableModels();
            ChallengeViewNew.instance.UserInChallengeView(false);
            ChallengeViewNew.instance.gameObject.SetActive(false);
        }
        if (currentState == State.PortfolioView)
        {
            PortfolioView.instance.ClearShowingItems();
        }
        if (currentState == State.GameLogoView)
        {
            // Leaving the logo hides it and kills every running DOTween tween, not only the
            // logo's.
            instance.gameLogoView.GetComponent<CanvasGroup>().alpha = 0f;
            DOTween.KillAll();
            instance.gameLogoView.gameObject.SetActive(false);
        }
        // Arriving on the map from RewardView skips the notification fetch and leaves the rating
        // background as it is. From any other view both happen.
        if (stateToSet == State.MapView)
        {
            if (currentState == State.RewardView)
            {
            }
            else
            {
                StartCoroutine(GetNotificationsAndShowIfAny());
                RatingView.instance.background.enabled = false;
            }
        }
        if (currentState == State.RewardView)
        {
            RewardView.instance.wantToShare = false;
        }
        if (stateToSet == State.WorkView && GlobalManager.instance.firstPlayThrough)
        {
            HelperManager.instance.TutorialSixthStep();
        }
        if (stateToSet == State.MapView)
        {
            MapView.instance.StopAllCoroutines();
            // The boost button shows only when the final stage is done and the first play-through
            // is over. For example, finalStageDone true with firstPlayThrough still true keeps it
            // hidden.
            if (Integration.instance.finalStageDone != true || GlobalManager.instance.firstPlayThrough == true)
            {
                MapView.instance.mapBoostButton.SetActive(false);
            }
            else
            {
                MapView.instance.mapBoostButton.SetActive(true);
                MapView.instance.CheckBoostTimer();
            }
            OneSignalManager.instance.ClearNotifications();
        }
        if (stateToSet == State.MapView)
        {
            if (currentState == State.RatingView)
            {
                if (GlobalManager.instance.firstPlayThrough)
                {
                    HelperManager.instance.TutorialTwelvethStep();
                }
            }
        }
        if (stateToSet == State.RatingView)
        {
            if (GlobalManager.instance.firstPlayThrough)
            {
                HelperManager.instance.helper.SetActive(false);
            }
        }
        if (currentState == State.ShopItemsView)
        {
            ShopItemsView.instance.StopAllCoroutines();
            ShopItemsView.instance.CheckShopBoostTimer();
        }
        // The only place where the current state and view change.
        currentState = stateToSet;
        currentView = viewToSet;
        stateStack.Push(currentState);
    }
    public void GetNotificationsWrapper()
    {
        StartCoroutine(GetNotificationsAndShowIfAny());
    }
    public IEnumerator GetNotificationsAndShowIfAny()
    {
        // Waits for the request to finish before reading userNotifications, so the array reflects
        // this fetch.
        yield return StartCoroutine(Integration.instance.GetNotifications());
        Notification[] nots = Integration.instance.userNotifications;
        if (nots.Length > 0)
        {
            notificationsPopUp.gameObject.SetActive(true);
            NotificationsPopUp.instance.ShowAllNotifications();
        }
        else
        {
            // With no notifications, the thirteenth tutorial step runs only during the first
            // play-through and only after the eleventh step.
            if (GlobalManager.instance.firstPlayThrough && HelperManager.instance.eleventhStepDone)
            {
                HelperManager.instance.TutoriaThirteenthStep();
            }
        }
        // The loading screen is hidden in both branches.
        SpriteParser.instance.loadingScreen.SetActive(false);
    }
    public void showChallengeView()
    {
        // Each call closes a fraction of speed × deltaTime of the remaining gap, so it must be
        // called every frame. With speed 15 at 0.02 s per frame, 30% of the gap closes per call,
        // which eases the view in.
        challengeViewRect.anchoredPosition = Vector2.Lerp(challengeViewRect.anchoredPosition, challengeViewTargetPosition, speed * Time.deltaTime);
    }
    public void TransitionOn()
    {
        transition = true;
    }
    public void ScreenPositionsDebug()
    {
        Debug.Log("MainViewAnchoredPos: " + mapView.anchoredPosition);
        Debug.Log("ChallengeViewAnchoredPos: " + challengeViewRect.anchoredPosition);
    }
    public IEnumerator ViewTransition(RectTransform rectToTransition, Vector2 origin, Vector2 target, float speed)
    {
        // This part runs straight away inside StartCoroutine, before the caller's SetCurrentState.
        // At that point currentView is still the outgoing view, and that view is the one moved off
        // to the left.
        if (currentView != null)
        {
            currentView.anchoredPosition = transitionFromLeftPosition;
            // Pushes only when the view differs from the top, so showing the same view twice in a
            // row stores it once.
            if (rectToTransition != viewStack.Peek())
            {
                viewStack.Push(rectToTransition);
            }
        }
        inTransition = true;
        // Waits one frame; during it, inTransition blocks other Show calls.
        yield return null;
        rectToTransition.anchoredPosition = inViewPosition;
        inTransition = false;
        // The screen name is the object name minus its last four characters; an object named
        // "ShopView" would log "Shop". A name shorter than four characters would throw.
        googleAnalytics.LogScreen(rectToTransition.name.Remove(rectToTransition.name.Length - 4));
        googleAnalytics.DispatchHits();
        // Hides every other view first, then enables this view's raycaster and Canvas, because
        // ArrangeViews leaves the target as it is.
        ArrangeViews(rectToTransition);
        if (rectToTransition.GetComponent<GraphicRaycaster>() != null)
        {
            rectToTransition.GetComponent<GraphicRaycaster>().enabled = true;
        }
        if (rectToTransition.GetComponent<Canvas>() != null)
        {
            rectToTransition.GetComponent<Canvas>().enabled = true;
        }
    }
    public void Move(RectTransform rect, Vector2 target)
    {
        // Tweens the world position at constant speed over half a second. The completion callback
        // then snaps the anchored position and hides the other views.
        rect.DOMove(target, .5f).SetEase(Ease.Linear).OnComplete(delegate
        {
            AfterTransition(rect);
        });
    }
    public void AfterTransition(RectTransform rect)
    {
        rect.anchoredPosition = inViewPosition;
        inTransition = false;
        ArrangeViews(rect);
    }
    public void ArrangeViews(RectTransform rectToTransition)
    {
        for (int i = 0; i < views.Length; i++)
        {
            // Compared by GameObject name, not by reference.
            if (rectToTransition.gameObject.name != views[i].gameObject.name)
            {
                if (views[i].GetComponent<Canvas>() != null)
                {
                    views[i].GetComponent<Canvas>().enabled = false;
                }
                if (views[i].GetComponent<GraphicRaycaster>() != null)
                {
                    views[i].GetComponent<GraphicRaycaster>().enabled = false;
                }
            }
        }
    }
    public void ViewTransitionWrapper()
    {
        StartCoroutine(ViewTransition(challengeViewRect, Vector2.zero, challengeViewStartingPosition, 15f));
        // Cleared as soon as the coroutine starts, not when it ends.
        transition = false;
    }
    public void LastStateCheck(State state)
    {
        // Receives the outgoing state, so leaving HomeView clears its quest-view flag.
        if (state == State.HomeView)
        {
            HomeView.instance.userInQuestView = false;
        }
    }
    public void ShowShopView()
    {
        // Pattern shared by the Show methods. ViewTransition starts before SetCurrentState so it
        // sees the old currentView. In the reverse order the new view would be pushed aside and
        // the outgoing one would keep its on-screen position.
        if (!inTransition && currentState != State.ShopView)
        {
            StartCoroutine(ViewTransition(shopView, shopView.anchoredPosition, inViewPosition, 15f));
            LastStateCheck(currentState);
            SetCurrentState(shopView, State.ShopView);
        }
    }
    public void ShowDesignView()
    {
        if (!inTransition && currentState != State.DesignView)
        {
            StartCoroutine(ViewTransition(designView, designView.anchoredPosition, inViewPosition, 15f));
            LastStateCheck(currentState);
            SetCurrentState(designView, State.DesignView);
        }
    }
    public void ShowMapView()
    {
        // Also refuses while the IAP window is open, and the else branch then closes it so the
        // next call can switch. The else branch also runs when already on the map or
        // mid-transition.
        if (!inTransition && currentState != State.MapView && !IAPWindow.activeSelf)
        {
            StartCoroutine(ViewTransition(mapView, mapView.anchoredPosition, inViewPosition, 15f));
            LastStateCheck(currentState);
            SetCurrentState(mapView, State.MapView);
        }
        else
        {
            IAPWindow.SetActive(false);
        }
    }
    public void ShowGameLogoView()
    {
        if (!inTransition && currentState != State.GameLogoView)
        {
            StartCoroutine(ViewTransition(gameLogoView, gameLogoView.anchoredPosition, inViewPosition, 15f));
            LastStateCheck(currentState);
            SetCurrentState(gameLogoView, State.GameLogoView);
        }
    }
    public void ShowHomeView()
    {
        if (!inTransition && currentState != State.HomeView)
        {
            StartCoroutine(ViewTransition(homeView, homeView.anchoredPosition, inViewPosition, 15f));
            LastStateCheck(currentState);
            SetCurrentState(homeView, State.HomeView);
        }
    }
    public void ShowMagazineView()
    {
        if (!inTransition && currentState != State.MagazineView)
        {
            StartCoroutine(ViewTransition(magazineView, magazineView.anchoredPosition, inViewPosition, 15f));
            LastStateCheck(currentState);
            SetCurrentState(magazineView, State.MagazineView);
        }
    }
    public void ShowPortfolioView()
    {
        if (!inTransition && currentState != State.PortfolioView)
        {
            StartCoroutine(ViewTransition(portfolioView, portfolioView.anchoredPosition, inViewPosition, 15f));
            LastStateCheck(currentState);
            SetCurrentState(portfolioView, State.PortfolioView);
        }
    }
    public void ShowWorkView()
    {
        if (!inTransition && currentState != State.WorkView)
        {
            StartCoroutine(ViewTransition(workView, workView.anchoredPosition, inViewPosition, 15f));
            LastStateCheck(currentState);
            SetCurrentState(workView, State.WorkView);
        }
    }
    public void ShowAvatarGeneratorView()
    {
        if (!inTransition && currentState != State.AvatarGeneratorView)
        {
            StartCoroutine(ViewTransition(avatarGeneratorView, avatarGeneratorView.anchoredPosition, inViewPosition, 15f));
            LastStateCheck(currentState);
            SetCurrentState(avatarGeneratorView, State.AvatarGeneratorView);
        }
    }
    public void ShowTopListView()
    {
        if (!inTransition && currentState != State.TopListView)
        {
            StartCoroutine(ViewTransition(topListView, topListView.anchoredPosition, inViewPosition, 15f));
            LastStateCheck(currentState);
            SetCurrentState(topListView, State.TopListView);
        }
    }
    public void ShowShopItemsView()
    {
        if (!inTransition && currentState != State.ShopItemsView)
        {
            StartCoroutine(ViewTransition(shopItemsView, shopItemsView.anchoredPosition, inViewPosition, 15f));
            LastStateCheck(currentState);
            SetCurrentState(shopItemsView, State.ShopItemsView);
            
        }
    }
    public void ShowRewardView()
    {
        if (!inTransition && currentState != State.RewardView)
        {
            StartCoroutine(ViewTransition(rewardView, rewardView.anchoredPosition, inViewPosition, 15f));
            LastStateCheck(currentState);
            SetCurrentState(rewardView, State.RewardView);
        }
    }
    public void ShowViewWithoutTransition(RectTransform rect)
    {
        rect.anchoredPosition = inViewPosition;
    }
    public void ShowRateALookList()
    {
        // The current view is moved aside only from RatingView. Neither the state nor
        // ViewTransition is involved.
        if (currentState == State.RatingView)
        {
            currentView.anchoredPosition = transitionFromLeftPosition;
        }
        rateALookList.gameObject.SetActive(true);
        portfolioView.gameObject.SetActive(false);
    }
    public void ShowChallengesList()
    {
        // Hides the rate list and the portfolio without showing any other view.
        rateALookList.gameObject.SetActive(false);
        portfolioView.gameObject.SetActive(false);
    }
    public void ShowRatingsView()
    {
        // Unlike the other Show methods, this has no transition guard, no same-state guard and no
        // LastStateCheck, so each call pushes RatingView again.
        StartCoroutine(ViewTransition(ratingsView, ratingsView.anchoredPosition, inViewPosition, 15f));
        SetCurrentState(ratingsView, State.RatingView);
    }
}
