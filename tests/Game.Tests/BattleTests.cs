using Parse;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The battle as a new player meets it: entering a stage from the map, playing stages 1 to 5 with
/// their items, skills and boss, a monster's area skill, the result after a loss, and the floating
/// texts.
/// </summary>
public class BattleTests
{
    [Fact]
    public void AStageStartsFromItsPopupForAHeartAndWithoutOneOffersHeartsInstead()
    {
        GameRun.StartOnStageMap();
        EnterStage(0);
        Assert.True(GameRun.Shows("title_: Stage 1"));
        Assert.True(GameRun.Shows("revivalCount_: 0") && GameRun.Shows("timerCount_: 0"));
        PopupGameStart popup = Object.FindObjectOfType<PopupGameStart>();
        Assert.All(new[] { "starOn1", "starOn2", "starOn3" }, star => Assert.Equal(0f, Field<Image>(popup, star).fillAmount));
        Assert.Equal(1f, Field<Image>(popup, "heart").fillAmount);

        StartBattle();
        Assert.Equal(4f, GameManager.instance.HeartCount);
        Assert.Null(PopupManager.instance.FindPopup("PopupGameStart"));
        LeaveStage();

        // The popup's own exit button and the back key lead back to the map as well.
        EngineHost.Call("StageButton[0].TouchButton");
        GameRun.WaitForStartPopup();
        EngineHost.Call("PopupGameStart.ExitGame");
        GameRun.WaitUntil(() => GameRun.SceneIs("StageScene"));
        EngineHost.Call("StageButton[0].TouchButton");
        GameRun.WaitForStartPopup();
        EngineHost.PressKey("Escape");
        GameRun.WaitUntil(() => GameRun.SceneIs("StageScene"));

        for (int play = 0; play < 4; play++)
        {
            EngineHost.Call("StageButton[0].TouchButton");
            GameRun.WaitForStartPopup();
            StartBattle();
            LeaveStage();
        }
        Assert.Equal(0f, GameManager.instance.HeartCount);

        EngineHost.Call("StageButton[0].TouchButton");
        GameRun.WaitForStartPopup();
        EngineHost.Call("PopupGameStart.StartGame");
        EngineHost.Wait(1f);
        // No battle: the heart charging popup and the trial tutorial instead, and the start
        // button can be pressed again.
        Assert.True(GameRun.Shows("timeText: 30"));
        Assert.NotNull(PopupManager.instance.FindPopup("PopupHeartCharging2"));
        Assert.True(GameRun.Shows("You are out of hearts."));
        Assert.True(Field<Button>(Object.FindObjectOfType<PopupGameStart>(), "button").interactable);
        Assert.Equal(0f, GameManager.instance.HeartCount);

        // The tutorial goes on in the heart charging popup of the heart panel's plus button.
        EngineHost.Call("GameHeartPanel.ShowHeartChargingPopup");
        EngineHost.Wait(1f);
        Assert.True(GameRun.Shows("Touch here to get hearts."));
        EngineHost.Call("PopupHeartCharging.ShowStorePopup");
        EngineHost.Wait(1f);
        Assert.True(GameRun.Shows("Touch here to buy the item."));
        EngineHost.Call("StoreItemItem.TouchButton");               // the trial's free refill
        Assert.Equal(5f, GameManager.instance.HeartCount);
        Assert.True(TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.TrialHeart));

        // With the half-heart pass a start spends half a heart, and the battle's heart panel ends
        // on the half heart.
        PopupManager.instance.CloseAllPopup();
        BuyTheStarterPackage();
        PopupManager.instance.CloseAllPopup();
        LeaveStage();
        EnterStage(0);
        StartBattle();
        Assert.Equal(4.5f, GameManager.instance.HeartCount);
        Image[] hearts = Field<Image[]>(GameHeartPanel.SP, "heartImageArray_");
        Assert.Equal(new[] { 1, 1, 1, 1, 0.5 }, hearts.Select(heart => heart.enabled ? System.Math.Round(heart.fillAmount, 3) : 0));
    }

    [Fact]
    public void MonstersDropItemsForTheHeroesWhoWearThemNextStageAndSkillsAreCastWhenReady()
    {
        GameRun.StartOnStageMap();
        ClearStageOneAndEnterStageTwo();
        StartBattle();
        GameHero warrior = Hero("Warrior");
        Assert.Null(warrior.cWeapon);

        // A lizard hurts the warrior; the potion carrier follows (the slimes before it go to the
        // druid), and the warrior picks the potion up after the fight.
        Send(1, 0);
        GameRun.WaitUntil(() => warrior.cHpGauge.cCurHP < warrior.cHpGauge.cMaxHP, 20f);
        SendCarrierTo(0, 0, 2);
        GameRun.WaitUntil(() => Object.FindObjectOfType<DropItem>() != null, 20f);
        bool healed = false;
        for (float hp = warrior.cHpGauge.cCurHP; Object.FindObjectOfType<DropItem>() != null; hp = warrior.cHpGauge.cCurHP)
        {
            EngineHost.Frame();
            healed |= hp < warrior.cHpGauge.cCurHP;
        }
        Assert.True(healed);
        SendAll(0, 2f, 0, 1, 2, 3);
        SendAll(1, 2f, 0, 1, 2, 3);
        WaitForResult();
        NextStage();

        // Stage 3: the thief has the daggers the stage gives him; the warrior picks up the sword,
        // and the archer's vest, taken to the warrior, is lost.
        Assert.Equal("wpn_0002", Hero("Thief").cWeapon?.keyword);
        StartBattle();
        SendCarrierTo(0, 0, 2);
        GameRun.WaitUntil(() => GameRun.Shows("itemAcquireText: Knight Sword"), 20f);
        Assert.Equal("wpn_0001", Hero("Warrior").cWeapon.keyword);
        SendCarrierTo(1, 0, 3);
        GameRun.WaitUntil(() => GameRun.Shows("This hero cannot use that item"), 30f);
        Touch();
        GameRun.WaitUntil(() => Object.FindObjectOfType<DropItem>() == null);
        Assert.Null(Hero("Warrior").cArmor);
        SendAll(0, 2f, 0, 1, 2, 3, 4);
        SendAll(1, 2f, 0, 1, 2, 3, 4);
        WaitForResult();

        // The sword is new on the warrior until the roster shows him selected.
        int warriorIndex = (int)global::Hero.ClassType.Warrior;
        Assert.True(GameManager.instance.IsNewHero(warriorIndex, GameManager.EnumHeroNewIconType.weapon));
        EngineHost.Call("PopupManager.OpenCharacterInfo");
        EngineHost.Frame();
        EngineHost.Call("CharacterInfoItem[" + warriorIndex + "].TouchButton");
        Assert.True(GameRun.Shows("nameText_: Warrior"));
        Assert.False(GameManager.instance.IsNewHero(warriorIndex, GameManager.EnumHeroNewIconType.weapon));
        PopupManager.instance.CloseLastPopup();
        NextStage();

        // Stage 4: the warrior wears the sword; the wizard learns Fire Storm.
        Assert.Equal("wpn_0001", Hero("Warrior").cWeapon?.keyword);
        StartBattle();
        SendCarrierTo(0, 1, 2);
        GameRun.WaitUntil(() => GameRun.Shows("itemAcquireText: Fire Storm"), 20f);
        Assert.Equal("skl_0001", Hero("Wizard").cSkill.keyword);
        SendAll(0, 2f, 0, 1, 2, 3, 4);
        SendAll(1, 2f, 0, 1, 2, 3, 4);
        WaitForResult();
        NextStage();

        // Stage 5: with the boss on the field, the wizard casts it once its gauge has filled.
        StartBattle();
        GameHero wizard = Hero("Wizard");
        Send(2, 0);
        PlayUntil(() => GameCamera.SP.GetZoomingCharacter() == wizard, 20f);
        Assert.True(GameRun.Shows("skillNameText: Fire Storm"));
    }

    [Fact]
    public void AfterALossTheResultOffersARevivalAndASkipForGemsWithOneBestScoreRow()
    {
        GameRun.StartOnStageMap();
        ClearStageOneAndEnterStageTwo();
        StartBattle();
        SendAll(0, 2f, 0, 1, 2, 3);
        SendAll(1, 2f, 0, 1, 2, 3);
        WaitForResult();
        Assert.Contains("resultTitleText: Stage 2 Clear!", EngineHost.Screen());
        GameResultPanel result = Object.FindObjectOfType<GameResultPanel>();
        Assert.Equal(1f, Field<Image>(result, "starOn3").fillAmount);

        // Stage 2 again until the heroes lose. It was cleared before, so skipping it is offered.
        EnterStageTwoInTestMode();
        LoseStageTwo(false);
        result = Object.FindObjectOfType<GameResultPanel>();
        Assert.True(Field<GameObject>(result, "reviveButton").activeSelf);
        Assert.True(Field<GameObject>(result, "passButton").activeSelf);
        Assert.Single(EngineHost.Screen(), line => line == "nameText: Best Score");

        // Gems come from the server; offline there are none.
        EngineHost.Call("GameResultPanel.TryReviveRetry");
        EngineHost.Frame();
        Assert.True(GameRun.Shows("Not enough gems to revive."));
        EngineHost.Call("PopupGemLack.TouchExitButton");
        EngineHost.Call("GameResultPanel.TryStageJump");
        EngineHost.Frame();
        Assert.True(GameRun.Shows("Not enough gems to skip this stage."));
    }

    [Fact]
    public void AfterALossHeroesReviveWithAnItemGemsOrAnAdAndTheStageIsSkippedForGems()
    {
        GameRun.StartOnStageMap();
        BuyTheStarterPackage();
        Assert.Equal(1, GameManager.instance.RevivalCount);         // one revive in the package
        PopupManager.instance.CloseAllPopup();
        ClearStageOneAndEnterStageTwo();
        StartBattle();
        SendAll(0, 2f, 0, 1, 2, 3);
        SendAll(1, 2f, 0, 1, 2, 3);
        WaitForResult();
        ParseObject user = ParseStore.All("_User").Single();
        EnterStageTwoInTestMode();

        LoseStageTwo(false);
        Revive("GameResultPanel.TryReviveRetry", "PopupUseItemConfirm.TouchOneButton");
        Assert.Equal(0, user["itemRevive"]);
        Assert.Equal(1700, user["money"]);

        LoseStageTwo(true);
        int price = int.Parse(Field<TMPro.TextMeshProUGUI>(Object.FindObjectOfType<GameResultPanel>(), "reviveItemCount").text);
        Revive("GameResultPanel.TryReviveRetry", "PopupUseItemConfirm.TouchOneButton", "PopupNormal.TouchOneButton");
        Assert.Equal(1700 - price, user["money"]);

        // The ad button's offer.
        LoseStageTwo(true);
        Revive("GameResultPanel.ShowBenefitAdsPopup", "PopupNormal.TouchRightButton", "PopupNormal.TouchOneButton");
        Assert.Equal(1700 - price, user["money"]);

        LoseStageTwo(true);
        EngineHost.Call("GameResultPanel.TryStageJump");
        EngineHost.Call("PopupUseItemConfirm.TouchOneButton");
        GameRun.WaitUntil(() => GameRun.Shows("Stage skipped!"));
        EngineHost.Call("PopupNormal.TouchOneButton");
        GameRun.WaitUntil(() => GameRun.Shows("resultTitleText: Stage 2 Clear!"));
        NextStage();
        Assert.True(GameRun.Shows("title_: Stage 3"));
        Assert.True((int)user["money"] < 1700 - price);
        Assert.Equal(user["money"], GameManager.instance.GemCount);
    }

    [Fact]
    public void TheFreeReviveAdIsOfferedOnceAStage()
    {
        GameRun.StartOnStageMap();
        BuyTheStarterPackage();                                     // a play for half a heart
        PopupManager.instance.CloseAllPopup();
        EnterStage(0);
        StartBattle();
        SendAll(0, 2f, 0, 1, 2);
        WaitForResult();
        EnterStageTwoInTestMode();

        // Of six losses, one result offers the ad ("Just this once!"); the others offer the rest.
        int offers = 0;
        for (int loss = 0; loss < 6; loss++)
        {
            if (0 < loss)
            {
                EngineHost.Call("GameResultPanel.LoadRetryStage");
                GameRun.WaitForStartPopup();
            }
            LoseStageTwo(false);
            offers += GameRun.Shows("Just this once!") ? 1 : 0;
        }
        Assert.Equal(1, offers);
    }

    /// <summary>
    /// A new account's welcome gems spent on the starter package (the half-heart pass, a revive
    /// and extra time).
    /// </summary>
    static void BuyTheStarterPackage()
    {
        GameRun.WaitForLogin();
        GameRun.ClaimTheWelcomeGems();
        EngineHost.Call("PopupManager.OpenStore", "package");
        EngineHost.Frame();
        EngineHost.Call("StorePackageItem[0].TouchButton");
        GameRun.WaitUntil(() => GameManager.instance.IsFixedTermItem);
    }

    /// <summary>
    /// From a result, stage 2 in the test mode (the stage's own levels).
    /// </summary>
    static void EnterStageTwoInTestMode()
    {
        EngineHost.Call("GameResultPanel.LoadStageScene");
        GameRun.WaitUntil(() => GameRun.SceneIs("StageScene") && GameRun.Shows("Challenge mode"));
        EngineHost.Call("StageSceneUI.ChangeMode");
        GameRun.WaitUntil(() => GameRun.Shows("Test mode"));
        EnterStage(1);
    }

    /// <summary>
    /// Stage 2, every monster at the archer, until the heroes lose (the result shown may be a loss
    /// already); retry: from a result.
    /// </summary>
    static void LoseStageTwo(bool retry)
    {
        for (int attempt = 0; attempt < 5 && !GameRun.Shows("Stage 2 Failed"); attempt++)
        {
            if (retry || 0 < attempt)
            {
                EngineHost.Call("GameResultPanel.LoadRetryStage");
                GameRun.WaitForStartPopup();
            }
            StartBattle();
            SendAll(0, 0f, 3);
            SendAll(1, 0f, 3);
            WaitForResult();
        }
        Assert.True(GameRun.Shows("resultTitleText: Stage 2 Failed"));
        GameResultPanel result = Object.FindObjectOfType<GameResultPanel>();
        GameRun.WaitUntil(() => Field<GameObject>(result, "retryButton").activeSelf);
    }

    /// <summary>
    /// Presses the revive and its answers; the result goes and the heroes fight again.
    /// </summary>
    static void Revive(params string[] buttons)
    {
        foreach (string button in buttons)
        {
            GameRun.WaitUntil(() => Object.FindObjectsOfType(typeof(Component)).Any(c => c.GetType().Name == button.Split('.')[0]));
            EngineHost.Call(button);
            EngineHost.Frame();
        }
        GameRun.WaitUntil(() => !GameRun.Shows("resultTitleText") && Object.FindObjectsOfType(typeof(GameHero)).Cast<GameHero>().Any(hero => !hero.cIsDead));
        WaitForResult();
        Assert.Single(EngineHost.Screen(), line => line == "nameText: Best Score");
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

    [Fact]
    public void AMonstersAreaSkillHitsEveryHeroAndAHeroItKillsLeavesTheLiveList()
    {
        GameRun.StartOnStageMap();
        EngineHost.Call("StageSceneUI.ChangeMode");
        GameRun.WaitUntil(() => GameRun.Shows("Test mode"));
        EnterStage(3);
        StartBattle();

        // Stage 4's slimes, Fire Storm's carrier among them, at the archer, the lizards at the
        // thief: the carrier's Fire Storm falls on every hero and finishes the archer.
        SendAll(0, 0f, 3);
        SendAll(1, 0f, 4);
        GameRun.WaitUntil(() => GameCamera.SP.GetZoomingCharacter() is GameMonster, 20f);
        GameHero[] heroes = PlayManager.SP.GetLiveHeroList(false).Cast<GameHero>().ToArray();
        float[] hp = heroes.Select(hero => hero.cHpGauge.cCurHP).ToArray();
        GameRun.WaitUntil(() => !GameCamera.SP.IsZooming());
        Assert.True(Hero("Archer").cIsDead);
        Assert.All(heroes.Zip(hp), pair => Assert.True(pair.First.cHpGauge.cCurHP < pair.Second));
        EngineHost.Frame();
        Assert.DoesNotContain(Hero("Archer"), PlayManager.SP.GetLiveHeroList(false));
        Assert.Empty(Debug.errors);
    }

    static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target);
    }

    static GameHero Hero(string classType)
    {
        return Object.FindObjectsOfType(typeof(GameHero)).Cast<GameHero>().First(hero => hero.name == classType + "Hero");
    }

    static void EnterStage(int index)
    {
        EngineHost.Call("StageButton[" + index + "].TouchButton");
        GameRun.WaitForStartPopup();
    }

    static void StartBattle()
    {
        EngineHost.Call("PopupGameStart.StartGame");
        EngineHost.Wait(1f);
        Touch();
    }

    static void LeaveStage()
    {
        EngineHost.PressKey("Escape");
        EngineHost.Frame();
        EngineHost.Call("PopupNormal.TouchRightButton");
        GameRun.WaitUntil(() => GameRun.SceneIs("StageScene"));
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

    static int Waiting(int panel)
    {
        return int.Parse(MonsterStatePanelGroup.SP.monsterStatePanelList[panel].countText.text.Substring(1));
    }

    /// <summary>
    /// The panel's monsters one by one, into the lanes given in turn.
    /// </summary>
    static void SendAll(int panel, float interval, params int[] lanes)
    {
        for (int k = 0; 0 < Waiting(panel); k++)
        {
            Send(panel, lanes[k % lanes.Length]);
            EngineHost.Wait(interval);
        }
    }

    /// <summary>
    /// The panel's monsters before its item carrier go to otherLane, the carrier to lane.
    /// </summary>
    static void SendCarrierTo(int panel, int lane, int otherLane)
    {
        EngineHost.Call("MonsterStatePanel[" + panel + "].onSelect");
        while (!MonsterStatePanelGroup.SP.IsSelectedNextMonsterHasItem())
        {
            Send(panel, otherLane);
            EngineHost.Wait(2f);
        }
        Send(panel, lane);
    }

    /// <summary>
    /// Lets the battle run until done; a boss that waits for its new lane goes to the warrior's.
    /// </summary>
    static void PlayUntil(System.Func<bool> done, float seconds)
    {
        for (float waited = 0f; !done(); waited += Time.FrameSeconds)
        {
            Assert.True(waited < seconds, string.Join("\n", EngineHost.Screen()));
            if (PlayManager.SP.isTravelSelectMode())
            {
                Touch();
                GameRun.WaitUntil(() => GameTutorial.SP.touchEnableTime <= Time.time);
                EngineHost.Call("LineTouchPanel[0].onPointDown");
                EngineHost.Call("LineTouchPanel[0].onPointUp");
            }
            EngineHost.Frame();
        }
    }

    static void WaitForResult()
    {
        for (float waited = 0f; !GameRun.Shows("resultTitleText") && waited < 120f; waited += 1f)
        {
            EngineHost.Wait(1f);
            Touch();
        }
        Assert.True(GameRun.Shows("resultTitleText"));
    }

    static void ClearStageOneAndEnterStageTwo()
    {
        EnterStage(0);
        StartBattle();
        SendAll(0, 2f, 0, 1, 2);
        WaitForResult();
        NextStage();
    }

    static void NextStage()
    {
        GameResultPanel result = Object.FindObjectOfType<GameResultPanel>();
        GameRun.WaitUntil(() => Field<GameObject>(result, "nextButton").activeSelf);
        EngineHost.Call("GameResultPanel.LoadNextStage");
        EngineHost.Frame();
        GameRun.WaitForStartPopup();
    }
}
