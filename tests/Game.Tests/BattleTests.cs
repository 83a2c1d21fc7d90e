using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle as a new player meets it.
/// </summary>
public class BattleTests
{
    /// <summary>
    /// A new player: no progress kept from an earlier run in this process.
    /// </summary>
    public BattleTests()
    {
        DataBank.heroDatas.Clear();
        DataBank.stageDatas.Clear();
    }

    [Fact]
    public void FloatingTextsGoAwayAfterTheirClipButWaitWhileTheGameIsPaused()
    {
        GameRun.StartOnStageMap();
        EnterStage(0);
        StartBattle();
        Send(0, 0);
        EngineHost.Wait(1f);
        Touch();

        // Lane 4 has no hero.
        EngineHost.Call("LineTouchPanel[4].onPointDown");
        EngineHost.Frame();
        Assert.True(GameRun.Shows("No hero in this lane!"));
        EngineHost.Wait(1.1f);
        Assert.False(GameRun.Shows("No hero in this lane!"));

        // While the question whether to leave is up, the battle and its texts wait.
        EngineHost.Call("LineTouchPanel[4].onPointDown");
        EngineHost.PressKey("Escape");
        EngineHost.Wait(3f);
        Assert.True(GameRun.Shows("No hero in this lane!"));
        EngineHost.Call("PopupNormal.TouchLeftButton");
        EngineHost.Wait(1.1f);
        Assert.False(GameRun.Shows("No hero in this lane!"));
    }

    static void EnterStage(int index)
    {
        EngineHost.Call("StageButton[" + index + "].TouchButton");
        WaitForStartPopup();
    }

    /// <summary>
    /// Watches the cut scenes that come first.
    /// </summary>
    static void WaitForStartPopup()
    {
        GameRun.WaitUntil(() => PopupManager.instance.FindPopup("PopupGameStart") != null || PopupManager.instance.FindPopup("PopupCutScene") != null, 30f);
        while (PopupManager.instance.FindPopup("PopupCutScene") != null)
        {
            EngineHost.Call("PopupCutScene.ClickNextCutScene");
            EngineHost.Wait(1.2f);
        }
        GameRun.WaitUntil(() => PopupManager.instance.FindPopup("PopupGameStart") != null);
        EngineHost.Wait(0.5f);
    }

    static void StartBattle()
    {
        EngineHost.Call("PopupGameStart.StartGame");
        EngineHost.Wait(1f);
        Touch();
    }

    /// <summary>
    /// Touches the tutorial steps that a touch hides.
    /// </summary>
    static void Touch()
    {
        GameTutorial tutorial = GameTutorial.SP;
        while (tutorial.IsTutorialShown() && tutorial.tutorialSetList[tutorial.GetCurrentTutorialSet()].useTouchHide)
        {
            EngineHost.Wait(0.6f);
            EngineHost.Call("GameTutorial.OnPointUpTutorials");
        }
        EngineHost.Frame();
    }

    static void Send(int panel, int lane)
    {
        // A tutorial step that has just shown ignores touches for a moment.
        GameRun.WaitUntil(() => GameTutorial.SP.touchEnableTime <= Time.time);
        EngineHost.Call("MonsterStatePanel[" + panel + "].onSelect");
        EngineHost.Call("LineTouchPanel[" + lane + "].onPointDown");
        EngineHost.Call("LineTouchPanel[" + lane + "].onPointUp");
        EngineHost.Frame();
        Touch();
    }
}
