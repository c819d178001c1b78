// Jobs 1-2: the start, the login and the player id kept in the Google Play saved game.
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void NewPlayerLogsInAndGetsTheAvatarGenerator()
    {
        StartGame(returning: false);

        Assert.NotNull(Player);
        Assert.Equal(ScreenManager.State.AvatarGeneratorView, ScreenManager.instance.currentState);
        Assert.Equal("1000", GlobalManager.instance.softCurrencyText.text);
        Assert.Equal("20", GlobalManager.instance.hardCurrencyText.text);
        Assert.Equal("20/20", GlobalManager.instance.userEnergyText.text);
        Assert.True(GlobalManager.instance.firstPlayThrough);
        Assert.Equal(Integration.instance.userid.ToString(), OneSignal.Tags["user_id"]);
    }
}
