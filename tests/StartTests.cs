// The start, the login and the player id kept in the Google Play saved game.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// The saved game holds the player's cid as plain text in a file under the test's data folder.
    /// </summary>
    string SavedGame { get { return Path.Combine(data, "SavedGames", "playerCid"); } }

    [Fact]
    public void NewPlayerLogsInAndGetsTheAvatarGenerator()
    {
        StartGame(returning: false);

        Assert.NotNull(Player);
        Assert.Equal(ScreenManager.State.AvatarGeneratorView, ScreenManager.instance.currentState);
        // A new player starts with 1000 cash, 20 diamonds and a full 20 of 20 energy.
        Assert.Equal("1000", GlobalManager.instance.softCurrencyText.text);
        Assert.Equal("20", GlobalManager.instance.hardCurrencyText.text);
        Assert.Equal("20/20", GlobalManager.instance.userEnergyText.text);
        Assert.True(GlobalManager.instance.firstPlayThrough);
        // The push tag user_id carries the same id the game logged in with.
        Assert.Equal(Integration.instance.userid.ToString(), OneSignal.Tags["user_id"]);
    }

    [Fact]
    public void TheTutorialsEndSavesTheCidThatANewInstallLogsInWith()
    {
        StartGame(returning: false);
        string cid = Integration.instance.usercid;
        File.Delete(SavedGame);  // the login's copy; the one read back below is the tutorial's
        HelperManager.instance.TutoriaThirteenthStep();  // as the map reaches it when no notifications wait
        // Answering this step finishes the tutorial, and that writes the cid to the saved game.
        HelperManager.instance.answerButton.onClick.Invoke();
        Engine.RunFor(1);
        Assert.Equal(cid, File.ReadAllText(SavedGame));

        File.Delete(Path.Combine(data, "playerprefs.json"));  // a new install keeps only the saved game
        int players = server.players.Count;
        // The start logs in with the cid from the saved game, so the server gains no new player
        // and the cid stays the same.
        StartGame(returning: false);

        Assert.Equal(cid, Integration.instance.usercid);
        Assert.Equal(players, server.players.Count);
    }

    [Fact]
    public void ReturningPlayerSkipsTheTutorialAndSeesTheTopBar()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(SavedGame));
        File.WriteAllText(SavedGame, "seed-mia");  // exp 150: level 2 of 100-300
        // The player starts 6 points short of full energy, and the last point was counted 100
        // seconds ago.
        server.players["seed-mia"].energy = 14;
        server.players["seed-mia"].energyTime = DateTime.UtcNow.AddSeconds(-100);
        StartGame(returning: true);

        Assert.Equal("Mia", Integration.instance.username);
        Assert.Equal(ScreenManager.State.MapView, ScreenManager.instance.currentState);
        Assert.False(GlobalManager.instance.firstPlayThrough);
        Assert.False(HelperManager.instance.helper.activeSelf);
        Assert.True(MapView.instance.mapBoostButton.activeSelf);
        Assert.DoesNotContain(Analytics.Screens, s => s.StartsWith("Tutorial_"));
        Assert.Equal("2000", GlobalManager.instance.softCurrencyText.text);
        Assert.Equal("40", GlobalManager.instance.hardCurrencyText.text);
        Assert.Equal("14/20", GlobalManager.instance.userEnergyText.text);
        // With the 300-second refill that TopBarTests times, 200 seconds remain, which shows as
        // 03:20. The seconds the start itself takes can bring it down to 03:1x.
        Assert.Matches(@"^03:(1\d|20)$", GlobalManager.instance.energyTimer.text);
        Assert.Equal("2", GlobalManager.instance.levelsText.text);
        // Exp 150 within level 2's range of 100 to 300 gives (150 - 100) / (300 - 100) = 0.25.
        Assert.Equal(0.25f, GlobalManager.instance.xpMeter.fillAmount, 3);
    }
}
