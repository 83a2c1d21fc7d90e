/*
 * Drives the running game through its Facebook friend features and checks the results against
 * ParseStore, the server store that GameRun.Start clears. Each test starts on the stage map with
 * GameRun, links Facebook through the settings popup with Link, then touches UI handlers with
 * EngineHost.Call and waits on screen text or manager state with GameRun.WaitUntil. Player and
 * FriendPlayer look up server rows, so the assertions compare what the screen did with what the
 * server stored.
 */
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

public class FriendTests
{
    /// <summary>
    /// Follows the single user row to its player row; Single throws unless exactly one user exists,
    /// so this works only after one login.
    /// </summary>
    static ParseObject Player()
    {
        return (ParseObject)ParseStore.All("_User").Single()["player"];
    }

    /// <summary>
    /// Single throws if no Player row, or more than one, has this name.
    /// </summary>
    static ParseObject FriendPlayer(string name)
    {
        return ParseStore.All("Player").Single(player => (string)player["name"] == name);
    }

    /// <summary>
    /// Links Facebook with the settings popup's Account button, as a player does.
    /// </summary>
    static void Link()
    {
        GameRun.WaitForLogin();
        PopupManager.instance.OpenSetting();
        EngineHost.Call("PopupSetting.TouchFacebookButton");
        // Waits for both the log-out label and three loaded friends, so callers can rely on the
        // friend list being filled when Link returns.
        GameRun.WaitUntil(() => GameRun.Shows("faceBookText_: Log Out") && ServerManager.instance.GetDDDFriendsList().Count == 3);
        PopupManager.instance.CloseAllPopup();
    }

    [Fact]
    public void TheAccountButtonLinksFacebookAndUnlinksItOnTheServerAndTheLinkLastsToTheNextStart()
    {
        GameRun.StartOnStageMap();
        GameRun.WaitForLogin();
        Assert.False(ServerManager.instance.IsFacebookLoggedIn());
        Link();
        Assert.True(ServerManager.instance.IsFacebookLoggedIn());
        // The id the server stored at linking, compared again after the restart.
        string facebookId = (string)Player()["facebookId"];
        Assert.False(string.IsNullOrEmpty(facebookId));

        // Restart saves PlayerPrefs and relaunches without clearing the server, so the link must
        // come back from saved state.
        GameRun.Restart();
        GameRun.WaitUntil(() => ServerManager.instance.GetDDDFriendsList().Count == 3);
        Assert.Equal(facebookId, Player()["facebookId"]);

        GameRun.WaitUntil(() => GameRun.SceneIs("StageScene"));
        PopupManager.instance.OpenSetting();
        EngineHost.Call("PopupSetting.TouchFacebookButton");
        // Confirms the log-out prompt that the Facebook button opens while linked.
        EngineHost.Call("PopupUseItemConfirm.TouchOneButton");       // "Log out of Facebook?"
        GameRun.WaitUntil(() => GameRun.Shows("faceBookText_: Connect Facebook"));
        // Unlinking clears the id on the server row and empties both local friend lists.
        Assert.Null(Player()["facebookId"]);
        Assert.Empty(ServerManager.instance.GetDDDFriendsList());
        Assert.Empty(ServerManager.instance.cFbFriends);

        GameRun.Restart();
        GameRun.WaitForLogin();
        // A fixed wait gives any delayed relink time to happen before checking that the account
        // stays unlinked.
        EngineHost.Wait(1f);
        Assert.False(ServerManager.instance.IsFacebookLoggedIn());
    }

    [Fact]
    public void FriendsPicturesSitAtTheStagesTheirPlayersReached()
    {
        GameRun.StartOnStageMap();
        Link();
        // One FriendProfiles object is expected per friend.
        GameRun.WaitUntil(() => Object.FindObjectsOfType(typeof(FriendProfiles)).Length == 3);
        foreach (Server.Friend friend in ServerManager.instance.GetDDDFriendsList())
        {
            // Stages are 1-based and button indexes 0-based: stage 1 uses button 0.
            Vector3 stageButton = StageButtonControl.SP.GetButtonLocalPosition(friend.stage - 1);
            Assert.Contains(Object.FindObjectsOfType(typeof(FriendProfiles)).Cast<FriendProfiles>(),
                profiles => profiles.transform.localPosition == stageButton);
        }
        // The three friends reached stages 1, 2 and 3, so each picture sits on a different button.
        Assert.Equal(new[] { 1, 2, 3 }, ServerManager.instance.GetDDDFriendsList().Select(friend => friend.stage).OrderBy(stage => stage));
    }

    [Fact]
    public void AskingForHeartsListsBothTabsAndMailsTheTickedFriendsOnceAndAgainCountsAsSent()
    {
        GameRun.StartOnStageMap();
        Link();
        PopupManager.instance.OpenHeartsRequest();
        GameRun.WaitUntil(() => GameRun.Shows("nickname_: Robin"));
        // The first tab lists five rows; the second tab lists three.
        Assert.Equal(5, Object.FindObjectsOfType(typeof(HeartsRequestItem)).Length);

        EngineHost.Call("PopupHeartsRequest.TouchTabButton02");
        Assert.False(GameRun.Shows("nickname_: Robin"));
        Assert.Equal(3, Object.FindObjectsOfType(typeof(HeartsRequestItem)).Length);
        // Touching the row at index 2 unticks it, so only two friends are asked.
        EngineHost.Call("HeartsRequestItem[2].TouchButton");     // Sam stays out
        EngineHost.Call("PopupHeartsRequest.TouchRequestButton");
        GameRun.WaitUntil(() => GameRun.Shows("Heart request sent!"));
        // Type 1 mails sent by this player are the heart requests; their owners are the friends
        // asked.
        ParseObject[] asked = ParseStore.All("Mail").Where(mail => mail["sender"] == Player() && (int)mail["type"] == 1)
            .Select(mail => (ParseObject)mail["owner"]).ToArray();
        Assert.Equal(new[] { "Jordan", "Mina" }, asked.Select(player => (string)player["name"]).OrderBy(name => name));

        PopupManager.instance.CloseAllPopup();
        PopupManager.instance.OpenHeartsRequest();
        GameRun.WaitUntil(() => GameRun.Shows("nickname_: Robin"));
        EngineHost.Call("PopupHeartsRequest.TouchTabButton02");
        EngineHost.Call("PopupHeartsRequest.TouchRequestButton");
        GameRun.WaitUntil(() => GameRun.Shows("Heart request sent!"));
        // Two mails from the first send plus one more: the second send adds a single mail though
        // it reports success.
        Assert.Equal(3, ParseStore.All("Mail").Count(mail => mail["sender"] == Player()));
    }

    [Fact]
    public void AFriendsHeartMailGivesAHeartAndAFriendsRequestSendsOneBack()
    {
        GameRun.StartOnStageMap();
        GameManager game = GameManager.instance;
        // Spending a heart first leaves room for the mailed heart to bring the count back to 5.
        game.ConsumeHeart();
        Link();
        GameRun.WaitUntil(() => game.IsNewHeartMail(game.CurrentHeartMailCount) && game.IsNewMail());

        PopupManager.instance.OpenMailbox();
        GameRun.WaitUntil(() => GameRun.Shows("Mina sent you a heart."));
        Assert.True(GameRun.Shows("Jordan asked you for a heart."));
        // Opening the mailbox clears the new-mail flag.
        Assert.False(game.IsNewMail());

        // The first touch takes the received heart; the second, below, answers the heart request.
        EngineHost.Call("MailHeartItem.TouchHeartButton");
        GameRun.WaitUntil(() => game.HeartCount == 5f);
        EngineHost.Call("MailHeartItem.TouchHeartButton");
        GameRun.WaitUntil(() => !GameRun.Shows("Jordan asked you for a heart."));
        // Answering the request leaves exactly one type 0 mail owned by the friend who asked, the
        // heart sent back.
        Assert.Single(ParseStore.All("Mail"), mail => mail["owner"] == FriendPlayer("Jordan") && (int)mail["type"] == 0);
    }

    [Fact]
    public void TheResultRanksFriendsBestScoresOfTheStageWithThePlayersOwn()
    {
        GameRun.StartOnStageMap();
        Link();
        EngineHost.Call("StageButton.TouchButton");
        GameRun.ClearStageOne();
        GameRun.WaitUntil(() => GameRun.Shows("nameText: Jordan"));
        // After the "Best Score" row: a name and a score a row.
        string[] rows = EngineHost.Screen().SkipWhile(line => !line.StartsWith("nameText: Best Score")).Skip(2)
            .Where(line => line.StartsWith("nameText: ") || line.StartsWith("scoreText: ")).ToArray();
        // Rows alternate name and score: even indexes are names after the 10-character "nameText:
        // " prefix, odd ones scores after the 11-character "scoreText: ", so "scoreText: 36000"
        // gives 36000.
        string[] names = rows.Where((line, i) => i % 2 == 0).Select(line => line.Substring(10)).ToArray();
        int[] scores = rows.Where((line, i) => i % 2 == 1).Select(line => int.Parse(line.Substring(11))).ToArray();
        Assert.Equal(new[] { "Guest", "Jordan", "Mina" }, names.OrderBy(name => name));
        // The scores must already be in descending order.
        Assert.Equal(scores.OrderByDescending(score => score), scores);
        Assert.Equal(36000, scores[System.Array.IndexOf(names, "Jordan")]);
    }
}
