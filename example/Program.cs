/*
 * Starts the game as a player would: the stand-in game server in this process on a free loopback
 * port (the API host pointed at it), PlayerPrefs and saved games in the data folder, the blank
 * scene, then frames until the first screen is up; prints the current view and every active Text.
 * Usage: dotnet run --project example [-- data-folder]   (default ./data)
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
        Directory.CreateDirectory(data);

        GameServer.Server server = new GameServer.Server();
        server.Start();
        Environment.SetEnvironmentVariable("DRESSUP_API_HOST", "127.0.0.1:" + server.Port);
        Application.persistentDataPath = data;

        SceneBuilder.Build();
        bool up = Engine.RunUntil(() => Integration.instance != null && Integration.instance.gameInitialized
            && ScreenManager.instance.currentState != ScreenManager.State.GameLogoView, 60);
        Engine.RunFor(1);  // the view's transition and the first timer tick

        if (up) Console.WriteLine("Player: " + Integration.instance.username + " (user " + Integration.instance.userid + ", cid " + Integration.instance.usercid + ")");
        else Console.WriteLine("The first screen did not come up.");
        Console.WriteLine("Screen: " + ScreenManager.instance.currentState + " (" + ScreenManager.instance.currentView.name + ")");
        foreach (Text text in SceneBuilder.ActiveTexts())
            Console.WriteLine("  " + SceneBuilder.PathOf(text.transform) + ": " + text.text);

        server.Stop();
        return up ? 0 : 1;
    }
}
