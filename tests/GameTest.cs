// The base of every test: a fresh stand-in server on a free loopback port, a fresh data folder, and the
// example's blank scene, started the way the program starts it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly GameServer.Server server = new GameServer.Server();
    protected readonly string data = Path.Combine(Path.GetTempPath(), "dressup-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        server.Start();
        Environment.SetEnvironmentVariable("DRESSUP_API_HOST", "127.0.0.1:" + server.Port);
        Directory.CreateDirectory(data);
        Application.persistentDataPath = data;
        OneSignal.Tags.Clear();
        OneSignal.Notifications.Clear();
        UnityEngine.Purchasing.UnityPurchasing.TestPurchasesPaid = false;
    }

    /// <summary>Builds the scene and runs it until the first screen is up. A returning player has
    /// finished the tutorial (the stage keys the tutorial writes are set before the start).</summary>
    protected void StartGame(bool returning = true)
    {
        SceneBuilder.Build();
        if (returning)
        {
            PlayerPrefs.SetString("avatarStage", "avatarCreated");
            PlayerPrefs.SetString("secondStage", "second");
            PlayerPrefs.SetString("thirdStage", "third");
            PlayerPrefs.SetString("finalStage", "final");
        }
        Assert.True(Engine.RunUntil(() => Integration.instance != null && Integration.instance.gameInitialized
            && ScreenManager.instance.currentState != ScreenManager.State.GameLogoView));
        Engine.RunFor(1);
    }

    protected GameServer.Player Player { get { return server.PlayerOf(Integration.instance.usercid); } }

    protected GoogleAnalyticsV3 Analytics { get { return ScreenManager.instance.googleAnalytics; } }

    /// <summary>Runs frames until the condition holds; fails the test if it never does.</summary>
    protected void RunUntil(Func<bool> condition, float seconds = 60)
    {
        Assert.True(Engine.RunUntil(condition, seconds));
    }

    /// <summary>The texts the screen shows now.</summary>
    protected string[] Screen()
    {
        return SceneBuilder.ActiveTexts().Select(t => t.text).ToArray();
    }

    public void Dispose()
    {
        server.Stop();
        Engine.Reset();
        UnityEngine.Purchasing.UnityPurchasing.TestPurchasesPaid = false;
        try { Directory.Delete(data, true); } catch (IOException) { }
    }
}
