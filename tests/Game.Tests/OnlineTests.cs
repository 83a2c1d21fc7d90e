/*
 * Checks the device account's login, progress sync in both directions, the mailbox, the store tabs
 * and ad rewards by driving the game through GameRun and EngineHost and reading server rows in
 * ParseStore. Each test starts on a new save, waits for login, then compares local state in
 * GameManager and DataBank with what the server rows hold. Two tests start again on the same save,
 * either after a restart that keeps the server or on a cleared server, so progress must come down
 * from the server or go up to it. ServerUser and ActiveRows are the lookups the tests share.
 */
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    /// <summary>
    /// Single throws unless exactly one user row exists.
    /// </summary>
    static ParseObject ServerUser()
    {
        return ParseStore.All("_User").Single();
    }

    [Fact]
    public void TheDeviceAccountLogsInAtEveryStartAndProgressComesBackToASaveWhoseFilesWereDeleted()
    {
        string save = GameRun.Start();
        GameRun.WaitForLogin();
        // The user_id kept in PlayerPrefs is the server user's username.
        string userId = PlayerPrefs.GetString("user_id");
        Assert.Equal(userId, ServerUser()["username"]);

        GameRun.ClearStageOne();
        // Character rows appear only once the clear has been uploaded.
        GameRun.WaitUntil(() => ParseStore.All("Character").Any());
        // One score row for this player, recording stage 1 and one success.
        ParseObject score = ParseStore.All("Score").Single(row => row["player"] == ServerUser()["player"]);
        Assert.Equal(1, score["stage"]);
        Assert.Equal(1, score["countSuccess"]);
        // One Character row per local hero.
        Assert.Equal(DataBank.heroDatas.Count, ParseStore.All("Character").Count());

        // Deleting the .gd files wipes local progress while PlayerPrefs, and with it user_id,
        // stay, so the same account logs in and must restore progress from the server.
        foreach (string file in Directory.GetFiles(save, "*.gd"))
            File.Delete(file);
        GameRun.Restart();
        GameRun.WaitForLogin();
        Assert.Equal(userId, PlayerPrefs.GetString("user_id"));
        // The restart logs into the old account and does not create a second one.
        Assert.Single(ParseStore.All("_User"));
        GameRun.WaitUntil(() => GameRun.SceneIs("StageScene") && DataBank.stageDatas.Count == 2);
        Assert.True(DataBank.stageDatas[0].cCleared);
        // scoreMax is stored as an int and cBestScore is a double, hence the casts.
        Assert.Equal((double)(int)score["scoreMax"], DataBank.stageDatas[0].cBestScore);
        foreach (ParseObject character in ParseStore.All("Character"))
            Assert.Contains(DataBank.heroDatas, hero => hero.classType.ToString() == (string)character["type"]
                && hero.cLevelR == (int)character["level"]);
    }

    [Fact]
    public void ProgressMadeOfflineGoesUpWithEveryHeroWhenTheServerHasLessAndTheUnplayedStageGetsNoScore()
    {
        string save = GameRun.Start();
        GameRun.WaitForLogin();
        GameRun.ClearStageOne();
        GameRun.WaitUntil(() => ParseStore.All("Character").Any());
        string[] heroes = DataBank.heroDatas.Select(hero => hero.classType.ToString()).OrderBy(type => type).ToArray();

        // A new server that knows nothing of this player's clear: the next start sends it up.
        PlayerPrefs.Save();
        // Start on the old folder keeps the local files but clears ParseStore, so the clear exists
        // only locally until the next start uploads it.
        GameRun.Start(save);
        GameRun.WaitForLogin();
        ParseObject player = (ParseObject)ServerUser()["player"];
        GameRun.WaitUntil(() => ParseStore.All("Score").Any(row => row["player"] == player) && ParseStore.All("Character").Any());
        Assert.Equal(1, ParseStore.All("Score").Single(row => row["player"] == player)["stage"]);
        // Both sides are sorted type names, so every local hero must have been uploaded.
        Assert.Equal(heroes, ParseStore.All("Character").Select(row => (string)row["type"]).OrderBy(type => type));
        // The second stage, at index 1, was never played and keeps a best score of 0.
        Assert.Equal(0.0, DataBank.stageDatas[1].cBestScore);
    }

    [Fact]
    public void MailboxGivesTheRewardsGemsShowsTheNoticeAndClearsTheNewMailBadge()
    {
        GameRun.StartOnStageMap();
        GameRun.WaitForLogin();
        GameManager game = GameManager.instance;
        // Waits for the unseen reward mail and its New badge on the map.
        GameRun.WaitUntil(() => game.IsNewRewardMail(game.CurrentRewardMailCount) && GameRun.Shows("MailNewIcon: New"));

        PopupManager.instance.OpenMailbox();
        GameRun.WaitUntil(() => GameRun.Shows("gemCount_: 2000"));
        Assert.True(GameRun.Shows("title_: Welcome"));
        // Opening the mailbox marks the reward mail as seen and hides the badge.
        Assert.False(game.IsNewRewardMail(game.CurrentRewardMailCount));
        Assert.False(GameRun.Shows("MailNewIcon"));

        EngineHost.Call("MailRewardItem.TouchRewardButton");
        GameRun.WaitUntil(() => game.GemCount == 2000);
        // The gems are credited to the server user's money as well as locally.
        Assert.Equal(2000, ServerUser()["money"]);
        Assert.False(GameRun.Shows("gemCount_: 2000"));
        Assert.False(game.IsNewMail());
    }

    /// <summary>
    /// FindObjectsOfType skips inactive objects, so this counts only the rows of the shown tab.
    /// </summary>
    static int ActiveRows<T>() where T : Component
    {
        return Object.FindObjectsOfType(typeof(T)).Length;
    }

    [Fact]
    public void StoreTabsShowTheirOwnRowsSellWithTheServersGemsAndLeadToTheGemTabWhenShort()
    {
        GameRun.StartOnStageMap();
        GameRun.WaitForLogin();
        GameRun.ClaimTheWelcomeGems();
        GameManager game = GameManager.instance;
        // Spending a heart leaves room for the bought heart to bring the count back to 5.
        game.ConsumeHeart();

        EngineHost.Call("PopupManager.OpenStore", "item");
        EngineHost.Frame();
        Assert.Equal(4, ActiveRows<StoreItemItem>());
        Assert.Equal(0, ActiveRows<StorePackageItem>() + ActiveRows<StoreGemItem>());
        EngineHost.Call("StoreItemItem[0].TouchButton");         // a heart for 40 gems
        GameRun.WaitUntil(() => game.HeartCount == 5f && GameRun.Shows("message_: "));
        // 2000 minus 40 for the heart leaves 1960.
        Assert.Equal(1960, game.GemCount);
        EngineHost.Call("PopupNormal.TouchOneButton");
        EngineHost.Call("StoreItemItem[2].TouchButton");         // three revives for 300
        GameRun.WaitUntil(() => game.RevivalCount == 3);
        // 1960 minus 300 leaves 1660, shown with a thousands separator as 1,660.
        Assert.Equal(1660, game.GemCount);
        Assert.True(GameRun.Shows("gemCount_: 1,660"));
        EngineHost.Call("PopupNormal.TouchOneButton");

        EngineHost.Call("PopupStore.TouchTabButton02");
        Assert.Equal(4, ActiveRows<StorePackageItem>());
        Assert.Equal(0, ActiveRows<StoreItemItem>());
        Assert.True(GameRun.Shows("message_: Half-Heart Pass (1h), Revive x1, Extra Time x1"));
        EngineHost.Call("StorePackageItem[0].TouchButton");      // the starter package for 300
        // The package adds one timer, one revive (3 to 4) and the fixed-term item, and costs 300:
        // 1660 leaves 1360.
        GameRun.WaitUntil(() => game.TimerCount == 1);
        Assert.Equal(4, game.RevivalCount);
        Assert.Equal(1360, game.GemCount);
        Assert.True(game.IsFixedTermItem);
        EngineHost.Call("PopupNormal.TouchOneButton");

        EngineHost.Call("StorePackageItem[1].TouchButton");      // the hall of fame for 5000
        // 5000 is more than the 1360 held, so the purchase is refused.
        GameRun.WaitUntil(() => GameRun.Shows("Not enough gems"));
        EngineHost.Call("PopupNormal.TouchOneButton");
        EngineHost.Frame();
        // Closing the notice switches to the gem tab, with one row per DataCashItem row on the
        // server.
        Assert.Equal(0, ActiveRows<StorePackageItem>());
        Assert.Equal(ParseStore.All("DataCashItem").Count(), ActiveRows<StoreGemItem>());
        Assert.True(GameRun.Shows("title_: 1,650 Gems") && GameRun.Shows("price_: $4.99"));
        // The refused purchase leaves the server's money at 1360.
        Assert.Equal(1360, ServerUser()["money"]);
    }

    [Fact]
    public void TheGemTabsAdRowOffersAnAdThatPaysItsGemsOnTheServer()
    {
        GameRun.StartOnStageMap();
        GameRun.WaitForLogin();
        // The ad row works only once ads are reported watchable.
        GameRun.WaitUntil(() => ServerManager.instance.cWatchableAds == EnumClass.AdsWatchable.can);

        EngineHost.Call("PopupManager.OpenStore", "gem");
        EngineHost.Frame();
        // Index 8 is the ad row, priced as an ad rather than money.
        EngineHost.Call("StoreGemItem[8].TouchButton");
        Assert.True(GameRun.Shows("priceTmp_: Watch an ad"));
        Assert.True(GameRun.Shows("Watch a short video to get free gems?"));
        EngineHost.Call("PopupNormal.TouchRightButton");
        GameRun.WaitUntil(() => GameRun.Shows("You got 20 gems!"));
        // The ad's 20 gems are credited on the server and locally.
        Assert.Equal(20, ServerUser()["money"]);
        Assert.Equal(20, GameManager.instance.GemCount);
    }

    [Fact]
    public void AGemTabsPaidRowBuysThroughTheStoreAndGetsNoGemsUnlessPaid()
    {
        GameRun.StartOnStageMap();
        GameRun.WaitForLogin();
        EngineHost.Call("PopupManager.OpenStore", "gem");
        EngineHost.Frame();
        EngineHost.Call("StoreGemItem[0].TouchButton");
        // Without an approved purchase the billing check fails and no gems are given.
        GameRun.WaitUntil(() => GameRun.Shows("Something went wrong. / billing check fail"));
        Assert.Equal(0, GameManager.instance.GemCount);

        EngineHost.Call("PopupNormal.TouchOneButton");
        StoreGemItem row = Object.FindObjectOfType<StoreGemItem>();
        // Approving the next purchase of this row's product lets the second touch succeed.
        GameServer.Billing.ApproveNextPurchase(row.Product.ToString());
        EngineHost.Call("StoreGemItem[0].TouchButton");
        GameRun.WaitUntil(() => 0 < GameManager.instance.GemCount);
        // Local gems match the server's money after the paid purchase.
        Assert.Equal(ServerUser()["money"], GameManager.instance.GemCount);
    }

    [Fact]
    public void TheHeartLackOffersAnAdForAHeartThatGivesNoGems()
    {
        GameRun.StartOnStageMap();
        GameRun.WaitForLogin();
        GameRun.WaitUntil(() => ServerManager.instance.cWatchableAds == EnumClass.AdsWatchable.can);
        GameManager game = GameManager.instance;
        // Spends hearts, one frame apart, until ConsumeHeart reports false.
        while (game.ConsumeHeart())
            EngineHost.Frame();

        EngineHost.Call("StageButton[0].TouchButton");
        GameRun.WaitForStartPopup();
        EngineHost.Call("PopupGameStart.StartGame");
        // Starting with no hearts opens the heart-charging popup instead of the stage.
        GameRun.WaitUntil(() => PopupManager.instance.FindPopup("PopupHeartCharging2") != null);
        EngineHost.Call("PopupHeartCharging2.ShowAds");
        EngineHost.Call("PopupNormal.TouchRightButton");
        GameRun.WaitUntil(() => GameRun.Shows("You got 1 heart!"));
        EngineHost.Call("PopupNormal.TouchOneButton");
        Assert.Equal(1f, game.HeartCount);
        // The ad gives one heart and no gems, on the server or locally.
        Assert.Equal(0, ServerUser()["money"]);
        Assert.Equal(0, game.GemCount);
    }
}
