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
        EngineHost.Start("Title", typeof(GameManager).Assembly);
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
}
