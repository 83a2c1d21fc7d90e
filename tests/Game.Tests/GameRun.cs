using System;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the game as the example does: the server stand-in, the engine on the "Title" scene, a save
/// folder of the test's own.
/// </summary>
static class GameRun
{
    /// <summary>
    /// Starts on a new save folder, or on the given one; prefs, when given, is the PlayerPrefs
    /// file's JSON.
    /// </summary>
    public static string Start(string save = null, string prefs = null)
    {
        save = save ?? Directory.CreateTempSubdirectory("game").FullName;
        if (prefs != null)
            File.WriteAllText(Path.Combine(save, "PlayerPrefs.json"), prefs);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", save);
        ParseStore.Clear();
        ParseUser.SetCurrentUser(null);
        GameServer.Server.Start();
        Launch();
        return save;
    }

    /// <summary>
    /// A save where the opening was watched, so the game goes to the stage map.
    /// </summary>
    public static string StartOnStageMap()
    {
        string save = Start(null, "{\"cutScenePlayed0\": 1}");
        WaitUntil(() => SceneIs("StageScene") && UIManager.instance.FadeType == UIManager.EnumFadeType.none);
        return save;
    }

    public static bool SceneIs(string name)
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == name;
    }

    public static bool Shows(string text)
    {
        return EngineHost.Screen().Any(line => line.Contains(text));
    }

    /// <summary>
    /// Lets frames pass until done holds, for at most the given seconds of game time.
    /// </summary>
    public static void WaitUntil(Func<bool> done, float seconds = 10f)
    {
        for (float waited = 0f; !done() && waited < seconds; waited += Time.FrameSeconds)
            EngineHost.Frame();
        Assert.True(done(), "still waiting; the screen shows:\n" + string.Join("\n", EngineHost.Screen()));
    }

    /// <summary>
    /// The game started again on the same save, as after closing it; the server keeps its data.
    /// </summary>
    public static void Restart()
    {
        PlayerPrefs.Save();
        Launch();
    }

    /// <summary>
    /// The game's start in a new process, whose saved lists are empty until they are loaded.
    /// </summary>
    static void Launch()
    {
        DataBank.stageDatas.Clear();
        DataBank.heroDatas.Clear();
        EngineHost.Start("Title", typeof(GameManager).Assembly);
    }

    public static void WaitForLogin()
    {
        GameRun.WaitUntil(() => ServerManager.instance.Initialized());
    }

    static void Tap(float wait)
    {
        EngineHost.Call("GameTutorial.OnPointDownTutorials");
        EngineHost.Call("GameTutorial.OnPointUpTutorials");
        EngineHost.Wait(wait);
    }

    /// <summary>
    /// A new player's first stage, as example/ plays it: the opening, start, the tutorial's taps
    /// and one monster sent; the time-out sends the rest and they win.
    /// </summary>
    public static void ClearStageOne()
    {
        WaitForStartPopup();
        EngineHost.Call("PopupGameStart.StartGame");
        EngineHost.Wait(2f);
        Tap(1f);
        Tap(1f);
        Tap(1f);
        EngineHost.Call("LineTouchPanel[1].onPointDown");
        EngineHost.Call("LineTouchPanel[1].onPointUp");
        EngineHost.Wait(1f);
        Tap(32f);
        Tap(0f);
        GameRun.WaitUntil(() => GameRun.Shows("Stage 1 Clear!"), 30f);
    }

    /// <summary>
    /// A new account's 2,000 gems, from the reward in its mailbox.
    /// </summary>
    public static void ClaimTheWelcomeGems()
    {
        PopupManager.instance.OpenMailbox();
        GameRun.WaitUntil(() => GameRun.Shows("gemCount_: 2000"));
        EngineHost.Call("MailRewardItem.TouchRewardButton");
        GameRun.WaitUntil(() => GameManager.instance.GemCount == 2000);
        PopupManager.instance.CloseAllPopup();
    }

    /// <summary>
    /// Watches the cut scenes that come first.
    /// </summary>
    public static void WaitForStartPopup()
    {
        WaitUntil(() => PopupManager.instance.FindPopup("PopupGameStart") != null || PopupManager.instance.FindPopup("PopupCutScene") != null, 30f);
        while (PopupManager.instance.FindPopup("PopupCutScene") != null)
        {
            EngineHost.Call("PopupCutScene.ClickNextCutScene");
            EngineHost.Wait(1.2f);
        }
        WaitUntil(() => PopupManager.instance.FindPopup("PopupGameStart") != null);
        EngineHost.Wait(0.5f);
    }
}
