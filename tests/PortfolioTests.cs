// The own portfolio, another player's portfolio and a design's likers, the name change,
// a like, the top list.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PortfolioTests : GameTest
{
    static PortfolioView Portfolio { get { return PortfolioView.instance; } }

    /// <summary>
    /// Drives one engine step so started coroutines get to run, then waits until the screen state
    /// is PortfolioView and the loading screen is hidden, then runs one more second before callers
    /// read the view. RunUntil returns false on timeout, so the Assert fails the test instead of
    /// letting it read a half-loaded view.
    /// </summary>
    static void WaitForPortfolio()
    {
        Engine.Step();
        Assert.True(Engine.RunUntil(() => ScreenManager.instance.currentState == ScreenManager.State.PortfolioView && !SpriteParser.instance.loadingScreen.activeSelf));
        Engine.RunFor(1);
    }

    /// <summary>
    /// Collects component T from each direct child of content, in child order. Children without a T
    /// and inactive children are skipped, so the count is only the rows the player can see.
    /// </summary>
    static List<T> Elements<T>(Transform content) where T : Component
    {
        return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<T>()).Where(e => e != null && e.gameObject.activeSelf).ToList();
    }

    /// <summary>
    /// The design rows shown in the completed task list, found with the same visible-only filter.
    /// </summary>
    static List<CompletedTaskElement> Designs() { return Elements<CompletedTaskElement>(CompletedTaskList.instance.content); }

    /// <summary>Mia's portfolio (user 2: two designs, the first liked by Zoe and Lily), as a liker's row opens it.</summary>
    void OpenMia()
    {
        StartGame();
        // InitPortfolioView is a coroutine, so it has to be started on a MonoBehaviour;
        // WaitForPortfolio then runs the engine until it has finished.
        Portfolio.StartCoroutine(Portfolio.InitPortfolioView(2));
        WaitForPortfolio();
    }

    [Fact]
    public void OwnPortfolioShowsStatsAndTheDesignsTheServerHolds()
    {
        StartGame();
        // Puts a design owned by the logged-in player, with user 2 as its only liker, on the
        // server before the view loads. The design list should then hold just save 99, and the
        // likes counter should show 1.
        server.designs.Add(new GameServer.Design { save_id = 99, user_id = Player.auth.user_id, challenge_id = 1, wins = 3, likers = { 2 } });
        Portfolio.InitWrapper();
        WaitForPortfolio();

        Assert.Equal(Player.auth.username, Portfolio.playerNameText.text);
        Assert.Equal("1", Portfolio.playerLevelText.text);
        Assert.Equal("1", Portfolio.playerLikesText.text);
        Assert.Equal("1", Portfolio.goldCount.text);
        Assert.Equal(99, Designs().Single().currentItem.save_id);
        // The avatar change button shows on the player's own portfolio; the next test expects it
        // hidden on someone else's.
        Assert.True(Portfolio.changeAvatarButton.activeSelf);
        // The avatar holds as many items as the default avatar set.
        Assert.Equal(Player.avatar.Count, Integration.instance.avatarItems.defaults.Count);
    }

    [Fact]
    public void AnotherPlayersDesignShowsItsLikersWithoutThePlayer()
    {
        OpenMia();
        Assert.Equal("Mia", Portfolio.playerNameText.text);
        Assert.False(Portfolio.changeAvatarButton.activeSelf);
        Assert.Equal(2, Designs().Count);

        CompletedTaskElement first = Designs().First(d => d.currentItem.save_id == 1);
        // Design 1 starts with the likers Zoe and Lily, so the player's like should take the row's
        // count from 2 to 3.
        first.likeButton.onClick.Invoke();  // the player likes it too
        Assert.True(Engine.RunUntil(() => first.likedAmount.text == "3"));
        first.seeDesignButton.onClick.Invoke();
        // Opening the design fetches its likers; this waits until the list exists and holds all
        // three.
        Assert.True(Engine.RunUntil(() => Portfolio.currentDesignLikers.likers != null && Portfolio.currentDesignLikers.likers.Count == 3));
        Assert.Equal("3", Portfolio.designLikes.text);
        // A CanvasGroup alpha of 1 means the design pop-up is fully shown.
        Assert.Equal(1f, Portfolio.designPopUp.GetComponent<CanvasGroup>().alpha);

        Portfolio.ShowLikers();
        // The likers list shows Zoe and Lily in that order but leaves out the player, although the
        // server's liker list for design 1 has three entries.
        Assert.Equal(new[] { "Zoe", "Lily" }, Elements<LikerElement>(Portfolio.likersList.content).Select(l => l.userName.text));
        Assert.Equal(3, server.DesignOf(1).likers.Count);
    }

    [Fact]
    public void ALikerRowOpensThatPlayersPortfolio()
    {
        OpenMia();
        Designs().First(d => d.currentItem.save_id == 1).seeDesignButton.onClick.Invoke();
        Assert.True(Engine.RunUntil(() => Portfolio.currentDesignLikers.likers != null));
        Portfolio.ShowLikers();
        // Picks Zoe's row by its shown name and uses its profile button, as a player would.
        Elements<LikerElement>(Portfolio.likersList.content).First(l => l.userName.text == "Zoe").goToProfileButton.onClick.Invoke();
        // Waits on both the new name and the loading screen, so the design list is read only once
        // Zoe's portfolio has fully loaded.
        Assert.True(Engine.RunUntil(() => Portfolio.playerNameText.text == "Zoe" && !SpriteParser.instance.loadingScreen.activeSelf));
        // Zoe is user 3; her rows must match the server's portfolio for that user, save ids in the
        // same order.
        Assert.Equal(server.PortfolioOf(server.UserOf(3)).challenges.Select(c => c.save_id), Designs().Select(d => d.currentItem.save_id));
    }

    [Fact]
    public void ANewNameIsStoredAndShownButAnEmptyOneIsNotSent()
    {
        StartGame();
        Portfolio.InitWrapper();
        WaitForPortfolio();
        string old = Player.auth.username;

        // An empty name is submitted first; after a second, both the shown name and the stored
        // username must still be the old one.
        Portfolio.nameChangeInput.text = "";
        Portfolio.submitButton.onClick.Invoke();
        Engine.RunFor(1);
        Assert.Equal(old, Portfolio.playerNameText.text);
        Assert.Equal(old, Player.auth.username);

        Portfolio.nameChangeInput.text = "Anna";
        Portfolio.submitButton.onClick.Invoke();
        // A real name is waited for, then checked in the three places that hold it: the view, the
        // auth record and the integration.
        Assert.True(Engine.RunUntil(() => Portfolio.playerNameText.text == "Anna"));
        Assert.Equal("Anna", Player.auth.username);
        Assert.Equal("Anna", Integration.instance.username);
    }

    [Fact]
    public void LikingFromTheDesignPopUpFillsTheHeartAndCountsOnce()
    {
        OpenMia();
        CompletedTaskElement second = Designs().First(d => d.currentItem.save_id == 2);
        second.seeDesignButton.onClick.Invoke();
        // Design 2 starts with one like, shown in the pop-up as soon as it opens.
        Assert.Equal("1", Portfolio.designLikes.text);

        Portfolio.likeButtonDesign.onClick.Invoke();
        Assert.True(Engine.RunUntil(() => Portfolio.designLikes.text == "2"));
        // Both the pop-up's heart and the list row's heart must switch to the same likedSprite
        // asset.
        Assert.Same(Portfolio.likedSprite, Portfolio.designButtonImage.sprite);
        Assert.Same(Portfolio.likedSprite, second.likeImage.sprite);
        Assert.Contains(Player.auth.user_id, server.DesignOf(2).likers);

        Portfolio.likeButtonDesign.onClick.Invoke();  // a second like does not count again
        // One second is given for any second request to come back; the count must stay 2.
        Engine.RunFor(1);
        Assert.Equal("2", Portfolio.designLikes.text);
    }

    [Fact]
    public void TopListElementsOpenThePortfolioOfTheirStylist()
    {
        StartGame();
        ScreenManager.instance.ShowTopListView();
        Engine.RunFor(1);
        Assert.Equal(ScreenManager.State.TopListView, ScreenManager.instance.currentState);

        PortfolioItem design = server.PortfolioOf(server.UserOf(2)).challenges[0];
        // Builds the top-list item from Mia's first design, so its save id, image, likes and
        // result match what her portfolio will later load; the level is set to 2.
        TopListItem item = new TopListItem { save_id = design.save_id, img_doll = design.img_doll, likes = design.likes, result = design.result, user = new User { user_id = 2, username = "Mia" }, user_level = 2 };
        TopListElementList.instance.SetItems(new List<TopListItem> { item });
        TopListElement element = Elements<TopListElement>(TopListElementList.instance.content).Single();
        // The row's texts are read in the order likes, name, level, and should give 2, Mia and 2.
        Assert.Equal(new[] { "2", "Mia", "2" }, new[] { element.likesText.text, element.userName.text, element.userLevel.text });

        // The row's design button should open Mia's portfolio with that design's pop-up already
        // open (alpha 1) and showing its 2 likes.
        element.seeDesignButton.onClick.Invoke();
        WaitForPortfolio();
        Assert.Equal("Mia", Portfolio.playerNameText.text);
        Assert.Equal(1f, Portfolio.designPopUp.GetComponent<CanvasGroup>().alpha);
        Assert.Equal("2", Portfolio.designLikes.text);
    }

    [Fact]
    public void TopStylistElementOpensThatStylistsPortfolio()
    {
        StartGame();
        ScreenManager.instance.ShowTopListView();
        Engine.RunFor(1);
        // The stylist list is looked up by object name under the top list view.
        TopStylistList stylists = ScreenManager.instance.topListView.Find("TopStylistList").GetComponent<TopStylistList>();
        stylists.SetItems(new List<TopStylistItem> { new TopStylistItem { user_id = 3, username = "Zoe", user_level = 3, likes = 1 } });
        TopStylistElement element = Elements<TopStylistElement>(stylists.content).Single();
        // This row's texts are read in the order name, level, likes, and should give Zoe, 3 and 1.
        Assert.Equal(new[] { "Zoe", "3", "1" }, new[] { element.userName.text, element.userLevel.text, element.likesText.text });

        element.goToProfileButton.onClick.Invoke();
        WaitForPortfolio();
        Assert.Equal("Zoe", Portfolio.playerNameText.text);
    }
}
