using System;
using System.Linq;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static EnumClass;

public class AchievementTests
{
    /// <summary>
    /// These are the nine kill types. The first test checks only that their total lies in 1..12 and
    /// is unchanged after a restart, so it does not depend on which of these types the stage's
    /// fights raise.
    /// </summary>
    static readonly AchievementType[] Kills =
    {
        AchievementType.warriorKillSlime, AchievementType.warriorKillLizard, AchievementType.wizardKillLowMagDef,
        AchievementType.druidKillMon, AchievementType.archerKillMon, AchievementType.archerKillLowPhysDef,
        AchievementType.ThiefCritKillMon, AchievementType.killStunMon, AchievementType.killFrozenMon
    };

    /// <summary>
    /// A first run: the opening and chapter 1's start, then stage 1 with its tutorial, the six
    /// slimes sent down the lanes, until its result (won as the time runs out).
    /// </summary>
    static string PlayStageOne()
    {
        string save = GameRun.Start();
        // The cut-scene popup must exist before it can be clicked. Six clicks one second apart
        // step through it, and then the start button and three tutorial taps follow in the order
        // the opening shows them.
        GameRun.WaitUntil(() => GameRun.SceneIs("GameScene") && PopupManager.instance.FindPopup("PopupCutScene") != null);
        for (int step = 0; step < 6; step++)
        {
            EngineHost.Call("PopupCutScene.ClickNextCutScene");
            EngineHost.Wait(1f);
        }
        EngineHost.Call("PopupGameStart.StartGame");
        EngineHost.Wait(3f);
        for (int step = 0; step < 3; step++)
        {
            EngineHost.Call("GameTutorial.OnPointUpTutorials");
            EngineHost.Wait(1f);
        }
        // The tutorial expects one summon, then a tap, before lanes 1 and 2 are used.
        SendMonster(0);
        EngineHost.Wait(1f);
        EngineHost.Call("GameTutorial.OnPointUpTutorials");
        EngineHost.Wait(1f);
        SendMonster(1);
        SendMonster(2);
        // The stage is won when the time runs out, which the first test counts as
        // clearWithTimeZero. The long limit covers the whole fight.
        GameRun.WaitUntil(() => GameRun.Shows("Time is up!"), 60f);
        EngineHost.Wait(2f);
        EngineHost.Call("GameTutorial.OnPointUpTutorials");
        GameRun.WaitUntil(() => GameRun.Shows("Stage 1 Clear!"), 30f);
        // The first test gives this save back to GameRun.Start to resume the same player.
        return save;
    }

    static void SendMonster(int lane)
    {
        // A summon needs three calls in this order: choose the monster, then press and release the
        // lane's touch panel.
        EngineHost.Call("MonsterStatePanel.onSelect");
        EngineHost.Call("LineTouchPanel[" + lane + "].onPointDown");
        EngineHost.Call("LineTouchPanel[" + lane + "].onPointUp");
    }

    static AchievementData Data(AchievementType type)
    {
        return AchievementDataList.instance.GetAchievementData(type);
    }

    static AchievementChallengeItem ChallengeRow(AchievementType type)
    {
        // Single throws unless exactly one row shows this type, so the achievement popup must be
        // open with each type listed once.
        return UnityEngine.Object.FindObjectsOfType(typeof(AchievementChallengeItem)).Cast<AchievementChallengeItem>().Single(row => row.AchievementType == type.ToString());
    }

    /// <summary>
    /// The row's reward button, pressed as the host presses buttons (the server's answer comes on
    /// the main thread).
    /// </summary>
    static void Claim(AchievementType type)
    {
        // The row's position in FindObjectsOfType's array becomes the [n] in the handler's name.
        int row = Array.IndexOf(UnityEngine.Object.FindObjectsOfType(typeof(AchievementChallengeItem)), ChallengeRow(type));
        EngineHost.Call("AchievementChallengeItem[" + row + "].TouchRewardButton");
    }

    static int ServerStatus(string achieveId)
    {
        // The status reads 0 while the server has no Achieve row with this id, so a wait for
        // Completed simply keeps waiting until the row is written.
        ParseObject row = ParseStore.All("Achieve").SingleOrDefault(achieve => (string)achieve["achieveId"] == achieveId);
        return row == null ? 0 : Convert.ToInt32(row["status"]);
    }

    [Fact]
    public void KillsAndAClearAreCountedAcrossRunsAndAReachedGoalIsCompletedOnTheServerWithItsBadge()
    {
        string save = PlayStageOne();
        // 1..12 allows for the fights ending differently while still proving that kills were
        // counted.
        int kills = Kills.Sum(type => Data(type).Count);
        Assert.InRange(kills, 1, 12);
        // Finishing as the time ran out counts the zero-time clear once and leaves the 30-second
        // clear at zero.
        Assert.Equal(1, Data(AchievementType.clearWithTimeZero).Count);
        Assert.Equal(0, Data(AchievementType.clearWithTime30).Count);
        // Step ids are the type name plus the step number, so "clearWithTimeZero_1" is its first
        // step.
        GameRun.WaitUntil(() => ServerStatus("clearWithTimeZero_1") == (int)Server.AchieveStatus.Completed);
        // Only one row exists, so the kill totals reached no goal.
        Assert.Single(ParseStore.All("Achieve"));
        Assert.True(GameManager.instance.IsNewAchievement(GameManager.EnumAchievementNewIconType.challenge));
        Assert.False(GameManager.instance.IsNewAchievement(GameManager.EnumAchievementNewIconType.progress));

        // Writing PlayerPrefs to its file before the restart lets the next run read the counts
        // back. One frame after the start is enough for them to be loaded.
        PlayerPrefs.Save();
        GameRun.Start(save);
        EngineHost.Frame();
        Assert.Equal(kills, Kills.Sum(type => Data(type).Count));
        Assert.Equal(1, Data(AchievementType.clearWithTimeZero).Count);
        Assert.True(GameManager.instance.IsNewAchievement(GameManager.EnumAchievementNewIconType.challenge));
    }

    /// <summary>
    /// Steps complete in turn as the count reaches each goal, once; the group's badge lights; a
    /// type without achievement data is not counted.
    /// </summary>
    [Fact]
    public void EachStepIsCompletedOnceWhenTheCountReachesItsGoal()
    {
        GameRun.Start();
        GameRun.WaitUntil(() => GameRun.SceneIs("GameScene") && ServerManager.instance.Initialized());
        // Six counts create rows for steps 1 and 2 only, so their goals are at most 6 and step 3's
        // goal is above 6.
        for (int i = 0; i < 6; i++)
            EngineHost.Call("PlayManager.AddAchievementCount", "clearWithTime30");
        // tutorialSummon has no achievement data, so it adds no row. The list checked below stays
        // at two ids.
        EngineHost.Call("PlayManager.AddAchievementCount", "tutorialSummon");
        EngineHost.Wait(1f);
        Assert.Equal(6, Data(AchievementType.clearWithTime30).Count);
        Assert.Equal(new[] { "clearWithTime30_1", "clearWithTime30_2" }, ParseStore.All("Achieve").Select(row => (string)row["achieveId"]).OrderBy(id => id));
        // clearWithTime30 belongs to the challenge group, so the progress badge stays off until
        // clearStage02, in the progress group, completes its step.
        Assert.False(GameManager.instance.IsNewAchievement(GameManager.EnumAchievementNewIconType.progress));

        EngineHost.Call("PlayManager.AddAchievementCount", "clearStage02");
        EngineHost.Wait(1f);
        Assert.Equal((int)Server.AchieveStatus.Completed, ServerStatus("clearStage02_1"));
        Assert.True(GameManager.instance.IsNewAchievement(GameManager.EnumAchievementNewIconType.progress));
    }

    [Fact]
    public void AchievementsPopupShowsBothTabsAndAFinishedRowIsClaimedOnceForItsReward()
    {
        PlayStageOne();
        // The popup is opened only after the stage scene has loaded and its fade has ended.
        EngineHost.Call("GameResultPanel.LoadStageScene");
        GameRun.WaitUntil(() => GameRun.SceneIs("StageScene") && UIManager.instance.FadeType == UIManager.EnumFadeType.none);
        EngineHost.Call("PopupManager.OpenAchievement");
        EngineHost.Frame();
        // Opening the popup clears the challenge badge that the first run set.
        Assert.False(GameManager.instance.IsNewAchievement(GameManager.EnumAchievementNewIconType.challenge));
        Assert.True(GameRun.Shows("title_: Down to the Wire"));
        Assert.True(GameRun.Shows("message_: Defeat 10 slimes with the warrior."));
        Assert.True(GameRun.Shows("progressText_: 0 / 1"));
        // Exactly one Claim button shows, for clearWithTimeZero's finished first step.
        Assert.Single(EngineHost.Screen(), "buttonText_: Claim");
        Assert.False(GameRun.Shows("First Steps"));

        int gems = ServerManager.instance.GetGemCount();
        Claim(AchievementType.clearWithTimeZero);
        // The reward arrives with the server's answer a few frames later, so the test waits for
        // the 10 gems before checking.
        GameRun.WaitUntil(() => ServerManager.instance.GetGemCount() == gems + 10);
        EngineHost.Frame();
        Assert.Equal((int)Server.AchieveStatus.Claimed, ServerStatus("clearWithTimeZero_1"));
        // After the claim the row moves to its next step: a count of 1 against a goal of 5, with
        // no Claim.
        Assert.True(GameRun.Shows("progressText_: 1 / 5"));
        Assert.False(GameRun.Shows("Claim"));

        // Its next step and an unfinished row have no claim; the server refuses them.
        Claim(AchievementType.clearWithTimeZero);
        EngineHost.Wait(1f);
        Claim(AchievementType.warriorKillSlime);
        EngineHost.Wait(1f);
        Assert.Equal(gems + 10, ServerManager.instance.GetGemCount());

        // The second tab lists the progress group, where "First Steps" gives 20, and hides the
        // challenge rows.
        EngineHost.Call("PopupAchievement.TouchTabButton02");
        Assert.True(GameRun.Shows("title_: First Steps"));
        Assert.True(GameRun.Shows("rewardCount_: 20"));
        Assert.False(GameRun.Shows("Down to the Wire"));

        // The next start (the same server) shows the claimed step as claimed.
        GameRun.Restart();
        GameRun.WaitUntil(() => GameRun.SceneIs("StageScene") && UIManager.instance.FadeType == UIManager.EnumFadeType.none);
        // Waiting for the status loaded from the server ties the check to the server's record
        // rather than to a delay.
        GameRun.WaitUntil(() => Data(AchievementType.clearWithTimeZero).achievementInfomation_[0].status_ == Server.AchieveStatus.Claimed);
        EngineHost.Call("PopupManager.OpenAchievement");
        EngineHost.Frame();
        Assert.True(GameRun.Shows("progressText_: 1 / 5"));
        Assert.False(GameRun.Shows("Claim"));
    }

    [Fact]
    public void TheMapsMenuBadgeShowsTheNewHeroesMonstersAndReplaysUntilTheirPopupsShowThem()
    {
        // The opening and chapter 1's start bring the first stage's heroes and monster and two
        // replays.
        GameRun.Start();
        // Escape closes the start popup. The menu badge then appears in the stage scene.
        GameRun.WaitForStartPopup();
        EngineHost.PressKey("Escape");
        GameRun.WaitUntil(() => GameRun.SceneIs("StageScene") && GameRun.Shows("MenuNewIcon: New"));

        EngineHost.Call("PopupManager.OpenCharacterInfo");
        EngineHost.Frame();
        // Viewing the four met characters (warrior, wizard, druid, slime) leaves the badge on
        // while the replays are unseen. The setting popup's third tab then clears it.
        foreach (int slot in new[] { 0, 1, 2, 5 })
            EngineHost.Call("CharacterInfoItem[" + slot + "].TouchButton");
        PopupManager.instance.CloseLastPopup();
        Assert.True(GameRun.Shows("MenuNewIcon: New"));

        EngineHost.Call("PopupManager.OpenSetting");
        EngineHost.Frame();
        EngineHost.Call("PopupSetting.TouchTabButton03");
        Assert.False(GameRun.Shows("MenuNewIcon"));
    }

    [Fact]
    public void RosterShowsTheHeroesAndMonstersMetAndTheirBadgesUntilSelected()
    {
        // A new player's first stage meets its heroes and monsters.
        GameRun.Start();
        GameRun.ClearStageOne();
        EngineHost.Call("GameResultPanel.LoadStageScene");
        GameRun.WaitUntil(() => GameRun.SceneIs("StageScene") && UIManager.instance.FadeType == UIManager.EnumFadeType.none);
        EngineHost.Call("PopupManager.OpenCharacterInfo");
        EngineHost.Frame();
        CharacterInfoItem[] slots = UnityEngine.Object.FindObjectsOfType(typeof(CharacterInfoItem)).Cast<CharacterInfoItem>().ToArray();
        Func<int, bool> badge = slot => slots[slot].transform.Find("heroListNewIcon_").GetComponent<Image>().enabled;
        // Warrior, wizard, druid, archer, thief; slime, lizard, troll.
        Assert.Equal(8, slots.Length);
        // Three heroes and the slime are met, and each met slot shows its badge. Slots 3, 4, 6 and
        // 7 show neither.
        Assert.Equal(new[] { true, true, true, false, false, true, false, false }, slots.Select(slot => slot.IsAppearance));
        Assert.Equal(new[] { true, true, true, false, false, true, false, false }, Enumerable.Range(0, 8).Select(badge));

        // Viewing a slot clears both its icon and GameManager's new flag.
        EngineHost.Call("CharacterInfoItem[1].TouchButton");
        Assert.True(GameRun.Shows("nameText_: Wizard"));
        Assert.False(badge(1));
        Assert.False(GameManager.instance.IsNewHero(1, GameManager.EnumHeroNewIconType.hero));

        // Monsters follow the five heroes in the slots, so slot 5 is monster 0.
        EngineHost.Call("CharacterInfoItem[5].TouchButton");
        Assert.True(GameRun.Shows("nameText_: Slime"));
        Assert.False(badge(5));
        Assert.False(GameManager.instance.IsNewMonster(0));
    }
}
