// Moving between screens and what ScreenManager.SetCurrentState does on the way.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = ScreenManager.State;

public class ScreenTests : GameTest
{
    static ScreenManager Screens { get { return ScreenManager.instance; } }

    /// <summary>
    /// Calls a show method, then runs one second so the screen change has time to finish.
    /// </summary>
    void Show(System.Action show)
    {
        show();
        Engine.RunFor(1);
    }

    void Notify()
    {
        // Queues a notification worth 10 cash for the next fetch.
        Player.notifications.Add(new Notification("reward", "Gift", "For you", GameServer.Server.Img("gift"), new Reward { sc = 10 }));
    }

    [Fact]
    public void AShowMovesToItsScreenAndLogsIt()
    {
        StartGame();
        Show(Screens.ShowTopListView);
        Assert.Equal(State.TopListView, Screens.currentState);
        Assert.Same(Screens.topListView, Screens.currentView);
        // Each move logs its screen name, and only the current screen's canvas stays enabled.
        Assert.Equal("TopList", Analytics.Screens.Last());
        Assert.True(Screens.topListView.GetComponent<Canvas>().enabled);
        Assert.False(Screens.mapView.GetComponent<Canvas>().enabled);

        Show(Screens.ShowMapView);
        Assert.Equal(State.MapView, Screens.currentState);
        Assert.Equal("Map", Analytics.Screens.Last());
        Assert.False(Screens.topListView.GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void TheMapFetchesNotificationsUnlessComingFromTheRewards()
    {
        StartGame();
        Assert.True(Screens.notificationsPopUp.activeSelf);  // the new player's welcome, fetched on arriving
        Screens.notificationsPopUp.SetActive(false);
        // Coming from the reward view, arriving at the map does not fetch, so the queued
        // notification stays unread.
        Show(Screens.ShowRewardView);
        Notify();
        Show(Screens.ShowMapView);
        Assert.False(Screens.notificationsPopUp.activeSelf);
        Assert.Single(Player.notifications);

        // Coming from any other screen, the map fetches again: the pop-up opens and the queue is
        // emptied.
        Show(Screens.ShowTopListView);
        Show(Screens.ShowMapView);
        Assert.True(Screens.notificationsPopUp.activeSelf);
        Assert.Empty(Player.notifications);
    }

    [Fact]
    public void LeavingTheWorkViewClosesItAndDropsTheModels()
    {
        StartGame();
        GlobalManager.instance.challengeView.SetActive(true);
        ChallengeViewNew.instance.InitWrapper();
        Engine.RunFor(2);
        ChallengeViewNew.instance.challengesParent.GetChild(2).GetComponent<Button>().onClick.Invoke();  // the boss's job
        Assert.NotEmpty(ChallengeViewNew.instance.availableModelsObjects);

        Show(Screens.ShowMapView);
        Assert.False(GlobalManager.instance.challengeView.activeSelf);
        // Leaving the work view clears the loaded model objects and resets their loaded flag.
        Assert.Empty(ChallengeViewNew.instance.availableModelsObjects);
        Assert.False(ChallengeViewNew.instance.availableModelsLoaded);
    }

    [Fact]
    public void MapButtonClosesAnOpenShopWindowInsteadOfMoving()
    {
        StartGame();
        Show(Screens.ShowTopListView);
        // With the IAP window open, the map button only closes the window; the screen stays
        // TopListView.
        Screens.IAPWindow.SetActive(true);
        Show(Screens.ShowMapView);
        Assert.False(Screens.IAPWindow.activeSelf);
        Assert.Equal(State.TopListView, Screens.currentState);
    }
}
