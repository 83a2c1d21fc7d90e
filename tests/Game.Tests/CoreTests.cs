/*
 * Drives the game through a test host: GameRun starts a run and returns a save string, EngineHost
 * calls named methods, presses keys, steps frames and time and reads the screen's text lines, and
 * the tests assert on GameManager, PopupManager and other singletons. The tests cover the first
 * run's opening, scene fades and music, heart regeneration and spending, the fixed-term item's
 * countdown, text fallback, cut-scene flags, settings, language change, the back key, the version
 * panel, the developer and stress tools, and the data reset. A test that checks state across runs
 * calls PlayerPrefs.Save and then passes the string from its first GameRun.Start to a second
 * GameRun.Start.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Fact]
    public void FirstRunShowsATipThenPlaysStageOneWithTheOpeningAndALaterRunGoesToTheStageMap()
    {
        // The returned save string is kept so the run at the end can restart on the same stored
        // data.
        string save = GameRun.Start();
        EngineHost.Frame();
        Assert.True(GameRun.Shows("tip_: Tip:"));

        // On a first run the game skips the map and goes straight to GameScene for stage 1, with
        // the cut-scene popup already open.
        GameRun.WaitUntil(() => GameRun.SceneIs("GameScene") && PopupManager.instance.FindPopup("PopupCutScene") != null);
        Assert.Equal(1, StageInfoSender.SP.GetStageNumber());
        Assert.False(GameRun.Shows("Loading"));
        // The opening, then the first chapter's start.
        for (int step = 0; step < 6; step++)
        {
            // Each click is followed by a 1.2 second wait; the test expects six click-and-wait
            // steps to close the cut scene and leave PopupGameStart open.
            EngineHost.Call("PopupCutScene.ClickNextCutScene");
            EngineHost.Wait(1.2f);
        }
        Assert.Null(PopupManager.instance.FindPopup("PopupCutScene"));
        Assert.NotNull(PopupManager.instance.FindPopup("PopupGameStart"));
        Assert.True(CutSceneManager.IsCutScenePlayed(EnumClass.EnumCutScene.opening));

        // Saving before the restart carries the opening's played flag into the second run, which
        // is why that run lands on StageScene instead of replaying the opening.
        PlayerPrefs.Save();
        GameRun.Start(save);
        GameRun.WaitUntil(() => GameRun.SceneIs("StageScene"));
    }

    [Fact]
    public void ChangingSceneFadesOutAndInAndPlaysTheScenesMusic()
    {
        GameRun.StartOnStageMap();
        AudioSource music = UnityEngine.Object.FindObjectOfType<SoundManager>().GetComponents<AudioSource>()[0];
        // Waiting for full volume means the lobby music has finished coming in before its clip
        // name is read.
        GameRun.WaitUntil(() => music.volume == 1f);
        Assert.Equal("bgm_lobby", music.clip.name);
        UnityEngine.UI.Image fade = UIManager.instance.UIRootComponent.FadeInOut;

        GameManager.instance.ChangeScene(GameManager.instance.SCENE_NAME_GAME_SCENE);
        EngineHost.Wait(0.2f);
        // After 0.2 seconds the fade image is enabled and partly opaque. The next line waits for
        // the new scene and for the fade to be disabled again, and only then expects the game
        // music to be playing.
        Assert.True(fade.enabled && 0f < fade.color.a);
        GameRun.WaitUntil(() => GameRun.SceneIs("GameScene") && !fade.enabled);
        Assert.Equal("bgm_ingame", music.clip.name);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void HeartsComeBackOneEveryTenMinutesUpToFiveAcrossRuns()
    {
        string save = GameRun.Start();
        EngineHost.Frame();
        GameManager game = GameManager.instance;
        // A fresh run starts at the cap of five hearts, and AddHeart returns false when the count
        // is already at that cap.
        Assert.Equal(5f, game.HeartCount);
        Assert.False(game.AddHeart(1));

        Assert.True(game.ConsumeHeart());
        Assert.True(game.ConsumeHeart());
        Assert.Equal(3f, game.HeartCount);
        // Spending from full starts a ten-minute timer, stored in ticks. The range from 9.9 to 10
        // leaves room for the time the test itself takes.
        Assert.InRange(new TimeSpan(game.HeartTimer - DateTime.Now.Ticks).TotalMinutes, 9.9, 10);

        // Fifteen minutes later the timer has run out once, and the next heart is 5 minutes away.
        game.HeartTimer = DateTime.Now.AddMinutes(-5).Ticks;
        // With the timer moved to five minutes in the past, the restarted run applies it on load:
        // one heart comes back (3 becomes 4), and the next timer keeps the overdue part, so 10
        // minus 5 leaves about 5 minutes.
        PlayerPrefs.Save();
        GameRun.Start(save);
        EngineHost.Frame();
        game = GameManager.instance;
        Assert.Equal(4f, game.HeartCount);
        Assert.InRange(new TimeSpan(game.HeartTimer - DateTime.Now.Ticks).TotalMinutes, 4.9, 5);

        // Reaching five hearts through AddHeart returns true and resets HeartTimer to 0, so no
        // timer runs at the cap.
        Assert.True(game.AddHeart(1));
        Assert.Equal(5f, game.HeartCount);
        Assert.Equal(0L, game.HeartTimer);
    }

    [Fact]
    public void ConsumingAHeartNeedsAWholeOneOrHalfWithAFixedTermItem()
    {
        GameRun.Start();
        EngineHost.Frame();
        GameManager game = GameManager.instance;
        game.HeartCount = 0.5f;
        // Half a heart is not enough for a plain start: ConsumeHeart returns false and leaves the
        // count unchanged.
        Assert.False(game.ConsumeHeart());
        Assert.Equal(0.5f, game.HeartCount);

        game.AddFixedTermItem(new DateTime(0).AddHours(1));
        // Once AddFixedTermItem has been called, the same half heart can be spent, bringing the
        // count to 0; a further call still fails on zero.
        Assert.True(game.ConsumeHeart());
        Assert.Equal(0f, game.HeartCount);
        Assert.False(game.ConsumeHeart());
    }

    [Fact]
    public void AFixedTermEndingInFeverTimeClearsItsCountdown()
    {
        GameRun.Start();
        EngineHost.Frame();
        GameManager game = GameManager.instance;
        game.FeverTime = DateTime.Now.AddMinutes(30).Ticks;
        game.FixedTerm = DateTime.Now.AddMinutes(40).Ticks;
        EngineHost.Frame();
        // Fever ends in 30 minutes and the term in 40, so the countdown shows only the part of the
        // term after fever: 40 − 30 = 10 minutes, within a tolerance of 0.1.
        Assert.InRange(new TimeSpan(game.fixedTermRemainingTime_.Ticks).TotalMinutes, 9.9, 10.1);

        // A term that ends at 20 minutes, inside fever time, turns the item off and sets the
        // countdown to zero.
        game.FixedTerm = DateTime.Now.AddMinutes(20).Ticks;
        EngineHost.Frame();
        Assert.False(game.IsFixedTermItem);
        Assert.Equal(0L, game.fixedTermRemainingTime_.Ticks);
    }

    [Fact]
    public void TextsFallBackToEnglishAndAnUnknownKeyReadsAsItself()
    {
        GameRun.Start();
        EngineHost.Frame();
        string english = DataManager.instance.GetVaule("alert_offline");
        GameManager.instance.Language = EnumClass.EnumLanguage.korean;
        // The key is read in English first. After switching to Korean the same text comes back, so
        // a missing translation falls back to English, and a key that is not there at all returns
        // its own name.
        Assert.Equal(english, DataManager.instance.GetVaule("alert_offline"));
        Assert.Equal("no_such_key", DataManager.instance.GetVaule("no_such_key"));
    }

    [Fact]
    public void AClearedStageMarksItsChaptersStartAndOnTheTenthItsEnd()
    {
        GameRun.Start();
        // Stage 11 marks only chapter 2's start. Stage 20, the tenth stage of that chapter, also
        // marks its end, while stage 101 does not mark the ending. InitCutScenePlayed clears the
        // flags again.
        CutSceneManager.SetCutScenePlayed(11);
        Assert.True(CutSceneManager.IsCutScenePlayed(EnumClass.EnumCutScene.chapterStart02));
        Assert.False(CutSceneManager.IsCutScenePlayed(EnumClass.EnumCutScene.chapterEnd02));
        Assert.False(CutSceneManager.IsCutScenePlayed(EnumClass.EnumCutScene.chapterStart01));

        CutSceneManager.SetCutScenePlayed(20);
        Assert.True(CutSceneManager.IsCutScenePlayed(EnumClass.EnumCutScene.chapterEnd02));
        CutSceneManager.SetCutScenePlayed(101);
        Assert.False(CutSceneManager.IsCutScenePlayed(EnumClass.EnumCutScene.ending));

        CutSceneManager.InitCutScenePlayed();
        Assert.False(CutSceneManager.IsCutScenePlayed(EnumClass.EnumCutScene.chapterStart02));
    }

    [Fact]
    public void NewBadgesAreKeptAcrossRuns()
    {
        string save = GameRun.Start();
        EngineHost.Frame();
        // Only the skill badge of hero index 2 is set. After the save and restart it is still set,
        // and that hero's weapon badge stays off.
        GameManager.instance.SetNewHero(2, GameManager.EnumHeroNewIconType.skill);
        PlayerPrefs.Save();

        GameRun.Start(save);
        EngineHost.Frame();
        Assert.True(GameManager.instance.IsNewHero(2, GameManager.EnumHeroNewIconType.skill));
        Assert.False(GameManager.instance.IsNewHero(2, GameManager.EnumHeroNewIconType.weapon));
    }

    [Fact]
    public void SettingsSaveSoundAndMusicShowCreditsAndReplayOnlyWatchedCutScenes()
    {
        // The JSON seeds two cut-scene flags, cutScenePlayed0 and cutScenePlayed1. The replay tab
        // later lists exactly two items, and its second item opens cut scene index 1.
        GameRun.Start(null, "{\"cutScenePlayed0\": 1, \"cutScenePlayed1\": 1}");
        GameRun.WaitUntil(() => GameRun.SceneIs("StageScene"));
        PopupManager.instance.OpenSetting();
        EngineHost.Frame();
        Assert.True(GameRun.Shows("sfxText_: Sound FX"));

        EngineHost.Call("PopupSetting.TouchSFXButton");
        EngineHost.Call("PopupSetting.TouchBGMButton");
        Assert.False(GameManager.instance.IsSFX);
        Assert.False(GameManager.instance.IsBGM);
        // The music setting is stored as the string "False", not as an int or a bool.
        Assert.Equal("False", PlayerPrefs.GetString("BGM"));

        // The second tab's SettingItem opens the credits in a PopupNormal, which its single button
        // closes.
        EngineHost.Call("PopupSetting.TouchTabButton02");
        EngineHost.Call("SettingItem.TouchButton");
        EngineHost.Frame();
        Assert.True(GameRun.Shows("title_: Credits"));
        EngineHost.Call("PopupNormal.TouchOneButton");
        EngineHost.Frame();

        EngineHost.Call("PopupSetting.TouchTabButton03");
        EngineHost.Frame();
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(SettingItem)).Length);
        EngineHost.Call("SettingItem[1].TouchButton");
        EngineHost.Frame();
        Assert.Equal(1, PopupManager.instance.FindPopup("PopupCutScene").GetComponentInChildren<PopupCutScene>().CutSceneIndex);
    }

    [Fact]
    public void ChangingLanguageIsSavedAndReloadsTheTitleInIt()
    {
        GameRun.StartOnStageMap();
        PopupManager.instance.OpenSetting();
        EngineHost.Frame();
        // Language item 12 is the Korean entry here. Confirming the change reloads the Title
        // scene, stores "korean", shows the Korean loading text instead of the English one, and
        // leaves no popup open.
        EngineHost.Call("SettingLanguageItem[12].TouchButton");
        EngineHost.Frame();
        Assert.True(GameRun.Shows("Change the language?"));
        EngineHost.Call("PopupNormal.TouchRightButton");

        GameRun.WaitUntil(() => GameRun.SceneIs("Title"));
        Assert.Equal(EnumClass.EnumLanguage.korean, GameManager.instance.Language);
        Assert.Equal("korean", PlayerPrefs.GetString("LANGUAGE"));
        EngineHost.Wait(0.2f);
        Assert.True(GameRun.Shows("로딩 중"));
        Assert.False(GameRun.Shows("Loading..."));
        Assert.Equal(0, PopupManager.instance.PopupCount);
    }

    [Fact]
    public void CutSceneViewerStepsThroughImagesAndCaptionsThenRunsItsFinish()
    {
        GameRun.StartOnStageMap();
        bool finished = false;
        PopupManager.instance.OpenCutScene(EnumClass.EnumCutScene.chapterStart01, () => finished = true);
        EngineHost.Frame();
        PopupCutScene viewer = UnityEngine.Object.FindObjectOfType<PopupCutScene>();
        string first = EngineHost.Screen().Single(line => line.StartsWith("message_:"));
        // The first image is read through reflection from the viewer's private cutScene_ field.
        Assert.Equal("scene_111", ((UnityEngine.UI.Image)typeof(PopupCutScene).GetField("cutScene_", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(viewer)).sprite.name);

        viewer.ClickNextCutScene();
        EngineHost.Wait(1.2f);
        Assert.NotEqual(first, EngineHost.Screen().Single(line => line.StartsWith("message_:")));
        Assert.False(finished);

        // The second click runs the finish callback, closes the popup and marks chapterStart01 as
        // played; after the first click only the caption had changed.
        viewer.ClickNextCutScene();
        EngineHost.Wait(1.2f);
        Assert.True(finished);
        Assert.Equal(0, PopupManager.instance.PopupCount);
        Assert.True(CutSceneManager.IsCutScenePlayed(EnumClass.EnumCutScene.chapterStart01));
    }

    [Fact]
    public void BackKeyClosesTheTopPopupElseAsksBeforeQuittingOrLeavingTheStage()
    {
        GameRun.StartOnStageMap();
        PopupManager.instance.OpenSetting();
        EngineHost.Frame();
        // Escape closes the top popup first. With no popup left, the map opens
        // PopupApplicationQuit, and a further Escape closes it again.
        EngineHost.PressKey("Escape");
        EngineHost.Frame();
        Assert.Equal(0, PopupManager.instance.PopupCount);

        EngineHost.PressKey("Escape");
        EngineHost.Frame();
        Assert.Equal("PopupApplicationQuit", PopupManager.instance.LastPopup.name);
        EngineHost.PressKey("Escape");
        EngineHost.Frame();
        Assert.Equal(0, PopupManager.instance.PopupCount);

        GameManager.instance.ChangeScene(GameManager.instance.SCENE_NAME_GAME_SCENE);
        GameRun.WaitUntil(() => GameRun.SceneIs("GameScene"));
        EngineHost.Wait(1f);
        // Popups that open on entering GameScene are closed first, so that Escape reaches the
        // battle's leave question, PopupYesOrNo, whose right button goes back to the map.
        PopupManager.instance.CloseAllPopup();
        EngineHost.PressKey("Escape");
        EngineHost.Frame();
        Assert.Equal("PopupYesOrNo", PopupManager.instance.LastPopup.name);
        EngineHost.Call("PopupNormal.TouchRightButton");
        GameRun.WaitUntil(() => GameRun.SceneIs("StageScene"));

        // Yes on the map's quit popup asks the host to quit, which then sends OnApplicationQuit
        // and saves the PlayerPrefs.
        EngineHost.PressKey("Escape");
        EngineHost.Frame();
        EngineHost.Call("PopupNormal.TouchRightButton");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void VersionPanelShowsTheVersionAndTheNewerLogLines()
    {
        GameRun.StartOnStageMap();
        EngineHost.Call("StageSceneUI.SetVisibleVersionInfoPanel", "true");
        EngineHost.Frame();
        // The boolean argument is passed as the string "true". The test expects the update log to
        // contain two entries and to leave out two others.
        Assert.True(GameRun.Shows("versionText: 1.0.3"));
        string log = EngineHost.Screen().Single(line => line.StartsWith("updateInfoText:"));
        Assert.Contains("watch again the cut scenes", log);
        Assert.Contains("Hearts come back", log);
        Assert.DoesNotContain("Merge", log);
        Assert.DoesNotContain("three stages", log);
    }

    [Fact]
    public void HoldingTheDeveloperButtonForASecondTogglesTheDummies()
    {
        GameRun.StartOnStageMap();
        bool visible = GameManager.instance.visibleDummy;
        EngineHost.Call("DummyManager.OnPointDown");
        EngineHost.Wait(0.5f);
        // A half-second hold that ends before one second does not toggle anything. A 1.2-second
        // hold toggles visibleDummy without a release, and FPSDisplay follows the new value.
        EngineHost.Call("DummyManager.OnPointUp");
        EngineHost.Wait(1f);
        Assert.Equal(visible, GameManager.instance.visibleDummy);

        EngineHost.Call("DummyManager.OnPointDown");
        EngineHost.Wait(1.2f);
        Assert.Equal(!visible, GameManager.instance.visibleDummy);
        Assert.Equal(!visible, FPSDisplay.SP.enable);
    }

    [Fact]
    public void StressSpawnerAddsABundleOfFourMonstersAPress()
    {
        GameRun.StartOnStageMap();
        GameManager.instance.ChangeScene(GameManager.instance.SCENE_NAME_STRESS_SCENE);
        GameRun.WaitUntil(() => GameRun.SceneIs("StressScene"));
        EngineHost.Call("StressSpawner.MakeStressBundle");
        EngineHost.Call("StressSpawner.MakeStressBundle");
        EngineHost.Frame();
        // Two presses give eight monsters and two bundle clones, so each press adds one bundle of
        // four.
        Assert.True(GameRun.Shows("(Monster x8)"));
        Assert.Equal(2, GameObject.FindObjectsOfType(typeof(GameObject)).Count(go => go.name == "StressBundle(Clone)"));
    }

    [Fact]
    public void ResettingGameDataWipesProgressAndSwitchingModeReloadsTheMap()
    {
        GameRun.StartOnStageMap();
        Assert.True(GameRun.Shows("Challenge mode"));
        // Each ChangeMode reloads the map. The mode label switches between Challenge and Test, and
        // Test mode corresponds to PlayMode.DesignTest.
        EngineHost.Call("StageSceneUI.ChangeMode");
        GameRun.WaitUntil(() => GameRun.Shows("Test mode"));
        Assert.Equal(ModeManager.PlayMode.DesignTest, ModeManager.instance.CurrentMode);
        EngineHost.Call("StageSceneUI.ChangeMode");
        GameRun.WaitUntil(() => GameRun.Shows("Challenge mode"));

        // Confirming the reset returns to Title with the opening flag cleared. The run then goes
        // into GameScene, as on a first run.
        EngineHost.Call("StageSceneUI.CheckInitializeGameData");
        EngineHost.Frame();
        EngineHost.Call("PopupNormal.TouchRightButton");
        GameRun.WaitUntil(() => GameRun.SceneIs("Title"));
        Assert.False(CutSceneManager.IsCutScenePlayed(EnumClass.EnumCutScene.opening));
        GameRun.WaitUntil(() => GameRun.SceneIs("GameScene"));
    }
}
