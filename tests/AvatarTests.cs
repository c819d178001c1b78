// The avatar generator in the tutorial (categories, colours, item tiles, submit) and the avatar
// change from the portfolio.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Cat = Integration.Categories;

/// <summary>
/// Each test starts a game through StartGame, clicks the generator's buttons by invoking their
/// onClick handlers directly, and then runs the Engine frame loop until ScreenManager reaches the
/// expected state before it checks the stored avatar.
/// </summary>
public class AvatarTests : GameTest
{
    static AvatarGeneratorView View { get { return AvatarGeneratorView.instance; } }

    // The item tiles the list shows now (the old ones go at the end of the frame).
    static List<AvatarItemInListTemplate> Tiles()
    {
        // The tiles are read only after one frame has run, so the content transform holds only the
        // current tiles. They come back in sibling order, one AvatarItemInListTemplate per child.
        Engine.Step();
        return AvatarItemList.instance.content.Cast<Transform>().Select(t => t.GetComponent<AvatarItemInListTemplate>()).ToList();
    }

    static int? OnFace(GameObject container)
    {
        // This is the item id held by the container's ItemInfo, which is the part the face shows
        // in that slot.
        return container.GetComponent<ItemInfo>().avatarItemInfo.id;
    }

    int? Stored(Cat category)
    {
        // Single throws unless Player.avatar has exactly one entry for the category, so every
        // caller also checks that each category is stored once.
        return Player.avatar.Single(a => a.category_id == (int)category).item_id;
    }

    // Opens a category, picks a colour swatch and taps the first tile not on the face (which starts random);
    // returns the tapped item.
    static AvatarItem Pick(Button category, int swatch)
    {
        category.onClick.Invoke();
        View.colorPickers[swatch].colorButton.onClick.Invoke();
        // Some tiles may already be on the face, because the face starts with random items.
        // Skipping those makes the tap a real change.
        AvatarItemInListTemplate tile = Tiles().First(t => !View.currentItemsOnFace.Contains(t.itemInfo));
        tile.itemButton.onClick.Invoke();
        Engine.RunFor(1);
        return tile.itemInfo;
    }

    [Fact]
    public void NewPlayerMakesAnAvatarAndTheTutorialGoesOn()
    {
        StartGame(returning: false);
        // A fresh avatar wears one item in each of the six categories.
        Assert.Equal(6, View.currentItemsOnFace.Select(a => a.category_id).Distinct().Count());

        // Swatch 1 of the hair category is "dark", matching the hair colours listed in the next
        // test.
        AvatarItem hair = Pick(View.HairButton, 1);
        Assert.Equal("dark", hair.color);
        Assert.Equal(hair.id, OnFace(View.hairContainer));
        Assert.Same(View.faceParent.transform, View.hairContainer.transform.parent);
        // Exactly one hair entry remains, so the pick replaced the default hair instead of adding
        // a second one.
        Assert.Single(View.currentItemsOnFace, a => a.category_id == (int)Cat.NewHair);  // the default hair is replaced

        View.submitButton.onClick.Invoke();
        // Submitting from the tutorial ends on MapView. From the portfolio, the last test shows it
        // returns to PortfolioView instead.
        RunUntil(() => ScreenManager.instance.currentState == ScreenManager.State.MapView);
        Assert.Equal(hair.id, Stored(Cat.NewHair));
        Assert.Equal(6, Player.avatar.Count);
        Assert.Equal("avatarCreated", PlayerPrefs.GetString("avatarStage"));
        Assert.Equal("Tutorial_2", Analytics.Screens.Last(s => s.StartsWith("Tutorial_")));
        Assert.True(HelperManager.instance.answerButton.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ACategoryListsItsItemsAndASwatchOnlyItsColour()
    {
        StartGame(returning: false);
        var swatches = new (Button button, Cat category, string[] colours)[]
        {
            (View.FacesButton, Cat.Faces, new[] { "white", "lightbrown", "darkbrown" }),
            (View.HairButton, Cat.NewHair, new[] { "blond", "dark", "other" }),
            (View.EyesButton, Cat.Eyes, new[] { "blue", "green", "brown" }),
            (View.MouthsButton, Cat.Mouths, new[] { "#F76C93", "#F0C1C1", "#E00A55", "#6F3343" }),
            (View.EyeBrowsButton, Cat.EyeBrows, new string[0]),
            (View.NosesButton, Cat.Noses, new string[0])
        };
        foreach (var (button, category, colours) in swatches)
        {
            button.onClick.Invoke();
            // Before any swatch is picked, the list shows the category's first ten server items,
            // in server order.
            Assert.Equal(server.avatarItems.Where(a => a.category_id == (int)category).Take(10).Select(a => a.id), Tiles().Select(t => t.itemInfo.id));
            // The number of active swatches equals the category's colour count. EyeBrows and Noses
            // have none, so the inner loop is skipped for them.
            Assert.Equal(colours.Length, View.colorPickersParent.Cast<Transform>().Count(t => t.gameObject.activeSelf));
            for (int i = 0; i < colours.Length; i++)
            {
                View.colorPickers[i].colorButton.onClick.Invoke();
                List<AvatarItem> shown = Tiles().Select(t => t.itemInfo).ToList();
                // After swatch i is clicked, the list holds every server item of that category and
                // colour, and nothing else.
                Assert.Equal(server.avatarItems.Count(a => a.category_id == (int)category && a.color == colours[i]), shown.Count);
                Assert.All(shown, a => Assert.Equal((colours[i], (int)category), (a.color, a.category_id.Value)));
                Assert.Equal(new Vector2(12, 12), View.colorPickers[i].colorImage.rectTransform.sizeDelta);
            }
        }
    }

    [Fact]
    public void AvatarChangedFromThePortfolioIsStored()
    {
        // Unlike the other tests, this one starts with StartGame's default arguments rather than
        // returning: false.
        StartGame();
        PortfolioView.instance.InitWrapper();
        RunUntil(() => ScreenManager.instance.currentState == ScreenManager.State.PortfolioView);
        Engine.RunFor(1);

        PortfolioView.instance.ChangeAvatar();
        RunUntil(() => ScreenManager.instance.currentState == ScreenManager.State.AvatarGeneratorView);
        Engine.RunFor(1);
        Assert.Equal(Stored(Cat.Faces), OnFace(View.faceContainer));
        Assert.Equal(Stored(Cat.Eyes), OnFace(View.eyesContainer));
        // Assert.Equal compares the two sequences in order. The face ids are sorted ascending, so
        // this also requires Player.avatar to be ordered by item_id.
        Assert.Equal(Player.avatar.Select(a => a.item_id), View.currentItemsOnFace.Select(a => a.id.Value).OrderBy(id => id));

        AvatarItem eyes = Pick(View.EyesButton, 1);
        View.submitButton.onClick.Invoke();
        RunUntil(() => ScreenManager.instance.currentState == ScreenManager.State.PortfolioView);
        Assert.Equal(eyes.id, Stored(Cat.Eyes));
        Assert.Equal(6, Player.avatar.Count);

        // A new avatar made after that starts from six parts and is posted as a new one.
        View.Init();
        Engine.RunFor(1);
        Assert.Equal(6, View.currentItemsOnFace.Count);
        View.submitButton.onClick.Invoke();
        RunUntil(() => ScreenManager.instance.currentState == ScreenManager.State.MapView);
    }
}
