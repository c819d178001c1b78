// The old work view's challenge list, and the old 2D sprite dress-up prototype.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class OldViewsTests : GameTest
{
    [Fact]
    public void OldChallengeListIsBuiltFromTheServersChallenges()
    {
        StartGame();
        // The old list is started directly, without going through the map.
        ChallengeListView.instance.InitWrapper();
        RunUntil(() => ScreenManager.instance.currentState == ScreenManager.State.WorkView);

        var shown = ChallengeListView.instance.currentlyDownloadedChallenges.Values.Select(o => o.GetComponent<ChallengeInfo>()).ToList();
        // The card ids follow the server's order of challenges for the player.
        Assert.Equal(server.ChallengesFor(Player).Select(c => (int)c["challenge_id"]), shown.Select(i => i.challenge_id));
        Assert.Equal(server.ChallengesFor(Player).Select(c => (string)c["description"]), shown.Select(i => i.description));
        // Each card sits directly under the list's parent.
        Assert.All(shown, i => Assert.Equal(ChallengeListView.instance.challengesParent, i.transform.parent));
        Assert.False(SpriteParser.instance.loadingScreen.activeSelf);
        // The first challenge is selected on the tablet with its rewards.
        Challenge first = Integration.instance.openChallengeList[0];
        Assert.Equal(first.description, ChallengeListView.instance.challengeDescriptionText.text);
        Assert.Contains(first.rewards.sc.ToString(), Screen());
        // The rate for grade a is shown as cash and diamonds joined by a hyphen.
        Assert.Contains(first.rewards_rate.a.sc + "-" + first.rewards_rate.a.hc, Screen());
    }

    [Fact]
    public void WithoutModelsTheOldListShowsTheNoDollPopUpInstead()
    {
        StartGame();
        // The models are cleared after the start, so InitWrapper finds none.
        Integration.instance.availableDolls.Clear();
        ChallengeListView.instance.InitWrapper();
        // A fixed two seconds is run, because the state is expected not to change.
        Engine.RunFor(2);
        Assert.True(ChallengeListView.instance.noDollPopUP.activeSelf);
        Assert.Empty(ChallengeListView.instance.currentlyDownloadedChallenges);
        // No card is built, and the game stays on the map.
        Assert.Equal(ScreenManager.State.MapView, ScreenManager.instance.currentState);
    }

    [Fact]
    public void WithNoOpenChallengeTheOldListStillOpens()
    {
        // Cleared before the start, so the client fetches an empty list.
        server.challenges.Clear();
        StartGame();
        ChallengeListView.instance.InitWrapper();
        RunUntil(() => ScreenManager.instance.currentState == ScreenManager.State.WorkView);
        Assert.Empty(ChallengeListView.instance.currentlyDownloadedChallenges);
        // The list still counts as initialized with no challenges.
        Assert.True(ChallengeListView.instance.ChallengesInitialized);
    }

    // The prototype scene's objects: a sprite with a box collider, tagged, with the given components.
    // An accessory template sits under an inactive parent, as a prefab would, so its copies come out active.
    static GameObject Sprite(string name, string tag, float x, params Type[] components)
    {
        if (tag == "Accessory")
        {
            // An inactive parent keeps the template out of the scene's active objects, as a prefab
            // would.
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            // The template is built with an empty tag first, so this call does not recurse again;
            // the tag is set afterwards.
            GameObject template = Sprite(name, "", x, components);
            template.tag = tag;
            template.transform.SetParent(prefabs.transform, false);
            return template;
        }
        // Each sprite gets a SpriteRenderer and a BoxCollider2D, followed by the requested
        // components.
        GameObject go = new GameObject(name, new[] { typeof(SpriteRenderer), typeof(BoxCollider2D) }.Concat(components).ToArray());
        go.tag = tag;
        go.transform.position = new Vector3(x, 0, 0);
        return go;
    }

    [Fact]
    public void PrototypeAddsDragsAndRemovesAnAccessory()
    {
        // Starts from an empty engine with no built scene, since the prototype needs only these
        // objects.
        Engine.Reset();
        GameObject bag = Sprite("bag", "Accessory", 0, typeof(DeleteAccessory));
        GameObject menuItem = Sprite("menuItem", "Button", 5, typeof(AddAccessory));
        AddAccessory add = menuItem.GetComponent<AddAccessory>();
        // The bag template sits at index 2, the index that SetAsbag receives below.
        add.accsList = new[] { null, null, bag.transform, null, null };
        GameObject trash = Sprite("trashcan", "Untagged", -5, typeof(Trashcan));
        // The drag input runs on its own object.
        new GameObject("input", typeof(DragAndDrop));
        // One frame lets the new components start before messages are sent to them.
        Engine.Step();

        menuItem.SendMessage("SetAsbag", 2);
        menuItem.SendMessage("OnMouseDown");
        // FindGameObjectsWithTag finds only active objects, so the inactive template is skipped
        // and Single finds the copy.
        GameObject copy = GameObject.FindGameObjectsWithTag("Accessory").Single();
        // The copy appears at the menu item's x, slightly in front (z −0.15).
        Assert.Equal(new Vector3(5, 0, -0.15f), copy.transform.position);

        // Drag it, held 0.2 right of its centre, in small steps (the ray must stay on it) onto the trashcan.
        Input.SetButton("Fire1", true);
        // 26 positions from 5.2 to 5.2 − 0.4 × 25 = −4.8, with 0.2 added to where it was grabbed,
        // so the copy ends at x −5.
        for (int i = 0; i <= 25; i++)
        {
            Input.mousePosition = new Vector3(5.2f - 0.4f * i, 0, 0);
            Engine.Step();
        }
        Assert.Equal(-5, copy.transform.position.x, 3);
        // Once released over a position, the copy goes back to z 0.
        Assert.Equal(0, copy.transform.position.z);
        // A jump that leaves every collider in one frame still carries it with the pointer.
        Input.mousePosition = new Vector3(2.2f, 0, 0);
        Engine.Step();
        // The pointer at 2.2, less the 0.2 grab offset, puts the copy at x 2.
        Assert.Equal(2, copy.transform.position.x, 3);
        Input.mousePosition = new Vector3(-4.8f, 0, 0);
        Engine.Step();
        Assert.Equal(-5, copy.transform.position.x, 3);
        // The drag leaves the right menu closed.
        Assert.False(Rightmenu.rightMenuOpen);

        trash.SendMessage("OnTriggerStay2D", copy.GetComponent<Collider2D>());  // still held: it stays
        Engine.Step();
        // One accessory remains while the button is held.
        Assert.Single(GameObject.FindGameObjectsWithTag("Accessory"));
        Input.SetButton("Fire1", false);
        Engine.Step();
        // Once the button is released, the next trigger contact with the trashcan removes the
        // copy.
        trash.SendMessage("OnTriggerStay2D", copy.GetComponent<Collider2D>());
        Engine.Step();
        Assert.Empty(GameObject.FindGameObjectsWithTag("Accessory"));
    }

    [Fact]
    public void ACategoryFillsTheRightMenuAndScalesShoesUp()
    {
        // Starts from an empty engine with no built scene.
        Engine.Reset();
        GameObject menu = new GameObject("rightMenu");
        GameObject slot = Sprite("menuItem", "Button", 5, typeof(AddAccessory));
        // The slot is a child of the menu, which the category fills.
        slot.transform.SetParent(menu.transform, false);
        GameObject shoes = Sprite("shoes", "", 0);
        // The shoes sprite is made from a 200 × 100 texture.
        shoes.GetComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(new Texture2D(200, 100), new Rect(0, 0, 200, 100), new Vector2(0.5f, 0.5f));
        GameObject category = Sprite("shoesCategory", "Button", 8, typeof(AddElementsToRightMenu));
        category.GetComponent<AddElementsToRightMenu>().elements = new[] { shoes.transform };
        category.GetComponent<AddElementsToRightMenu>().rightMenu = menu.transform;
        Engine.Step();

        category.SendMessage("OnMouseDown");
        Assert.Same(shoes.GetComponent<SpriteRenderer>().sprite, slot.GetComponent<SpriteRenderer>().sprite);
        // The exact scale and collider size the category sets on the slot for shoes.
        Assert.Equal(new Vector3(1.49816f, 1.49816f, 1.49816f), slot.transform.localScale);
        Assert.Equal(new Vector2(2.5f, 1.26f), slot.GetComponent<BoxCollider2D>().size);
        // Filling a category opens the right menu.
        Assert.True(Rightmenu.rightMenuOpen);
    }

    [Fact]
    public void TrashcanClickRemovesEveryAccessory()
    {
        Engine.Reset();
        GameObject shirt = Sprite("shirt", "Accessory", 0, typeof(DeleteAccessory));
        GameObject menuItem = Sprite("menuItem", "Button", 5, typeof(AddAccessory));
        menuItem.GetComponent<AddAccessory>().accsList = new[] { shirt.transform };
        GameObject trash = Sprite("trashcan", "Untagged", -5, typeof(Trashcan));
        Engine.Step();
        menuItem.SendMessage("SetAsshirt");
        // Two clicks on the menu item make two copies of the shirt.
        menuItem.SendMessage("OnMouseDown");
        menuItem.SendMessage("OnMouseDown");
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Accessory").Length);

        // One click on the trashcan removes every accessory copy after a frame.
        trash.SendMessage("OnMouseDown");
        Engine.Step();
        Assert.Empty(GameObject.FindGameObjectsWithTag("Accessory"));
    }
}
