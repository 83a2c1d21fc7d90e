using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Parse;
using UnityEngine;
using Server.Response;

namespace Server
{
    /// <summary>
    /// The client's calls to the game server. Each method sends one cloud function call through
    /// Parse and returns at once; the answer comes later, from a task thread, as a broadcast of
    /// Server.System (onXxx on success, errorXxx with the server's reason on failure), so callers may
    /// set up their state after the call. Login and the stage ranking go through Server.Process.
    /// </summary>
    public static class Request
    {
        const string RESULT_OK = "ok";

        public static void login(string userId, string userKey)
        {
            System.inst.broadcast(Event.onLoginBegin);
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("userId", userId);
            param.Add("userKey", userKey);
            // The server signs the device account in (creating it on first use); then the game's
            // own login fetches the user and its player and broadcasts onLoginComplete.
            call("signIn", param, result =>
            {
                User user = toObject<User>(ParseUser.CurrentUser);
                if (user == null)
                {
                    System.inst.broadcast(Event.onLoginFailed);
                    return;
                }
                if (!ReferenceEquals(user, ParseUser.CurrentUser))
                {
                    ParseUser.SetCurrentUser(user);
                }
                Process.login(user);
            }, reason => System.inst.broadcast(Event.onLoginFailed));
        }

        public static void logout()
        {
            call("logout", null, result => System.inst.broadcast(Event.onLogoutComplete), reason => { });
        }

        /// <summary>
        /// Fetches the catalogue (shop, function and cash items) into Server.System; no event.
        /// </summary>
        public static void requestShopItem()
        {
            call("getShopItems", null, result =>
            {
                System.inst.updateData(toObjects<DataShopItem>(result["shopItems"]));
                System.inst.updateData(toObjects<DataFuncItem>(result["funcItems"]));
                System.inst.updateData(toObjects<DataCashItem>(result["cashItems"]));
            }, reason => { });
        }

        public static void connect()
        {
            call("connect", null, result => System.inst.broadcast(Event.onUserConnect),
                reason => System.inst.broadcast(Event.errorUserConnect, reason));
        }

        /// <summary>
        /// Links the account to Facebook: signIn signs in to Facebook first (the Account button);
        /// without it (after every login) the sign-in of an earlier link is used.
        /// </summary>
        public static void link(bool signIn = false)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("signIn", signIn);
            call("link", param, result => System.inst.broadcast(Event.onLinkFacebook),
                reason => System.inst.broadcast(Event.errorLinkFacebook, reason));
        }

        /// <summary>
        /// The linked player's friends who play (Friend rows) and the Facebook friends who don't,
        /// answered as onFriendSyncComplete.
        /// </summary>
        public static void getFriends()
        {
            call("getFriends", null, result => System.inst.broadcast(Event.onFriendSyncComplete,
                new FriendGet(toObjects<Friend>(result["friends"]), ((IEnumerable)result["graph"]).Cast<object>().Select(entry => new FBFriend(entry)))),
                reason => { });
        }

        public static void unlink()
        {
            call("unlink", null, result => System.inst.broadcast(Event.onUnlinkFacebook),
                reason => System.inst.broadcast(Event.errorUnlinkFacebook, reason));
        }

        /// <summary>
        /// Answers both onScoreSync and onCharacterSync; on failure both carry null, which cancels
        /// the sync.
        /// </summary>
        public static void syncProgress()
        {
            call("syncProgress", null, result =>
            {
                System.inst.broadcast(Event.onScoreSync, new SyncScore(toObjects<Score>(result["scores"])));
                System.inst.broadcast(Event.onCharacterSync, new SyncCharacter(toObjects<Character>(result["characters"])));
            }, reason =>
            {
                System.inst.broadcast(Event.onScoreSync, new object[] { null });
                System.inst.broadcast(Event.onCharacterSync, new object[] { null });
            });
        }

        public static void completeStage(string playKey, int stage, int score, int time, List<Character> heroes)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("playKey", playKey);
            param.Add("stage", stage);
            param.Add("score", score);
            param.Add("time", time);
            List<object> characters = new List<object>();
            if (heroes != null)
            {
                foreach (Character hero in heroes)
                {
                    Dictionary<string, object> character = new Dictionary<string, object>();
                    character.Add("type", hero.type);
                    character.Add("level", hero.level);
                    character.Add("weapon", hero.weapon);
                    character.Add("armor", hero.armor);
                    character.Add("skill", hero.skill);
                    characters.Add(character);
                }
            }
            param.Add("characters", characters);
            call("completeStage", param, result => System.inst.broadcast(Event.onStageComplete),
                reason => System.inst.broadcast(Event.errorStageComplete, reason));
        }

        public static void failStage(string playKey, int stage, int time)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("playKey", playKey);
            param.Add("stage", stage);
            param.Add("time", time);
            call("failStage", param, result => System.inst.broadcast(Event.onStageFail, time),
                reason => System.inst.broadcast(Event.errorStageFail, reason));
        }

        /// <summary>
        /// Answers onGameStartApproved with the play key to send back with completeStage/failStage.
        /// </summary>
        public static void startStage(int stage)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("stage", stage);
            call("startStage", param, result => System.inst.broadcast(Event.onGameStartApproved, result["playKey"]),
                reason => System.inst.broadcast(Event.errorGameStart, reason));
        }

        public static void getDifficulty(int stage)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("stage", stage);
            call("getDifficulty", param,
                result => System.inst.broadcast(Event.onDifficultyGet, toObject<Difficulty>(result["difficulty"])),
                reason => System.inst.broadcast(Event.errorDifficultyGet));
        }

        /// <summary>
        /// Asks the friend for a heart; "MailAlreadyExists" in errorHeartRequest means a request is
        /// already waiting.
        /// </summary>
        public static void requestHeart(Friend friend)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("friendeeId", (friend == null || friend.friendee == null) ? null : friend.friendee.ObjectId);
            call("requestHeart", param, result => System.inst.broadcast(Event.onHeartRequest),
                reason => System.inst.broadcast(Event.errorHeartRequest, reason));
        }

        /// <summary>
        /// Sends a store receipt for the server to check; the server gives the gems.
        /// </summary>
        public static void purchaseCash(Store store, string transactionId, string payload)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("store", store.ToString());
            param.Add("transactionId", transactionId);
            param.Add("payload", payload);
            purchaseCash(param);
        }

        public static void purchaseCash(string productId)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("productId", productId);
            purchaseCash(param);
        }

        public static void purchaseItem(string dataId)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("dataId", dataId);
            call("purchaseItem", param, result =>
            {
                refreshUser();
                System.inst.broadcast(Event.onPurchase);
            }, reason => System.inst.broadcast(Event.errorPurchase, reason));
        }

        public static void purchaseFunction(string dataId)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("dataId", dataId);
            purchaseFunction(param);
        }

        /// <summary>
        /// Buys count uses of a function at the price the client shows (never below the catalogue).
        /// </summary>
        public static void purchaseFunction(string dataId, int count, int price)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("dataId", dataId);
            param.Add("count", count);
            param.Add("price", price);
            purchaseFunction(param);
        }

        public static void checkAd()
        {
            call("checkAd", null, result => System.inst.broadcast(Event.onCheckAd),
                reason => System.inst.broadcast(Event.errorCheckAd, reason));
        }

        /// <summary>
        /// Plays an ad for the benefit (the BenefitAdsType's name); the server pays gems for a gem ad.
        /// </summary>
        public static void playAd(string type)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("type", type);
            call("playAd", param, result =>
            {
                refreshUser();
                System.inst.broadcast(Event.onPlayAd);
            }, reason => System.inst.broadcast(Event.errorPlayAd, reason));
        }

        /// <summary>
        /// Uses items kept by the server; onItemUse carries the item type's name.
        /// </summary>
        public static void useItem(ItemType type, int count)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("type", type.ToString());
            param.Add("count", count);
            call("useItem", param, result =>
            {
                refreshUser();
                System.inst.broadcast(Event.onItemUse, type.ToString());
            }, reason => System.inst.broadcast(Event.errorItemUse, reason));
        }

        public static void getAchieves()
        {
            call("getAchieves", null,
                result => System.inst.broadcast(Event.onAchieveGet, new AchieveGet(toObjects<Achieve>(result["achieves"]))),
                reason => System.inst.broadcast(Event.errorAchieveGet, reason));
        }

        public static void completeAchieve(string id)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("id", id);
            call("completeAchieve", param, result => System.inst.broadcast(Event.onAchieveComplete, id),
                reason => System.inst.broadcast(Event.errorAchieveComplete, reason));
        }

        public static void claimAchieve(string id)
        {
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("id", id);
            call("claimAchieve", param, result => System.inst.broadcast(Event.onAchieveClaim, id),
                reason => System.inst.broadcast(Event.errorAchieveClaim, reason));
        }

        public static void getMail()
        {
            call("getMail", null,
                result => System.inst.broadcast(Event.onMailGet, new MailGet(toObjects<Mail>(result["mails"]))),
                reason => System.inst.broadcast(Event.errorMailGet, reason));
        }

        /// <summary>
        /// Claims a heart mail; onMailClaim carries the mail's ObjectId.
        /// </summary>
        public static void claimMail(Mail mail)
        {
            string mailId = (mail == null) ? null : mail.ObjectId;
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("mailId", mailId);
            call("claimMail", param, result => System.inst.broadcast(Event.onMailClaim, mailId),
                reason => System.inst.broadcast(Event.errorMailClaim, reason));
        }

        public static void getReward()
        {
            call("getReward", null,
                result => System.inst.broadcast(Event.onRewardGet, new RewardGet(toObjects<Reward>(result["rewards"]))),
                reason => System.inst.broadcast(Event.errorRewardGet, reason));
        }

        /// <summary>
        /// Claims a reward mail (the server gives its gems); onRewardClaim carries its ObjectId.
        /// </summary>
        public static void claimReward(Reward reward)
        {
            string rewardId = (reward == null) ? null : reward.ObjectId;
            IDictionary<string, object> param = new Dictionary<string, object>();
            param.Add("rewardId", rewardId);
            call("claimReward", param, result =>
            {
                refreshUser();
                System.inst.broadcast(Event.onRewardClaim, rewardId);
            }, reason => System.inst.broadcast(Event.errorRewardClaim, reason));
        }

        public static void getNotices()
        {
            call("getNotices", null,
                result => System.inst.broadcast(Event.onNoticeGet, new NoticeGet(toObjects<Notice>(result["notices"]))),
                reason => System.inst.broadcast(Event.errorNoticeGet, reason));
        }

        /// <summary>
        /// The best scores of the stage, answered by Process.getStageInfo as onStageInfo.
        /// </summary>
        public static void getStageInfo(int stage)
        {
            Process.getStageInfo(stage);
        }

        static void purchaseCash(IDictionary<string, object> param)
        {
            call("purchaseCash", param, result =>
            {
                refreshUser();
                System.inst.broadcast(Event.onPurchaseCash, result["productId"]);
            }, reason => System.inst.broadcast(Event.errorPurchaseCash, reason));
        }

        static void purchaseFunction(IDictionary<string, object> param)
        {
            call("purchaseFunction", param, result =>
            {
                refreshUser();
                Function function = new Function(result["function"].ToString(), Convert.ToInt32(result["count"]));
                System.inst.broadcast(Event.onExecuteFunction, function);
            }, reason => System.inst.broadcast(Event.errorPurchase, reason));
        }

        /// <summary>
        /// Calls the cloud function; onOk gets the reply when its "ret" is "ok", onError gets the
        /// server's reason otherwise (or the fault's message when the call itself failed).
        /// </summary>
        static void call(string name, IDictionary<string, object> param, Action<Dictionary<string, object>> onOk, Action<string> onError)
        {
            ParseCloud.CallFunctionAsync<Dictionary<string, object>>(name, param).ContinueWith(t =>
            {
                string reason;
                if (t.IsFaulted || t.IsCanceled)
                {
                    reason = (t.Exception == null) ? "Canceled" : t.Exception.GetBaseException().Message;
                }
                else
                {
                    object ret = null;
                    if (t.Result != null)
                    {
                        t.Result.TryGetValue("ret", out ret);
                    }
                    reason = (ret == null) ? "NoReply" : ret.ToString();
                    if (reason == RESULT_OK)
                    {
                        try
                        {
                            onOk(t.Result);
                            return;
                        }
                        catch (Exception e)
                        {
                            reason = e.Message;
                        }
                    }
                }
                Debug.Log("Request." + name + " failed: " + reason);
                onError(reason);
            });
        }

        /// <summary>
        /// Re-reads the signed-in user after the server changed its gems or items.
        /// </summary>
        static void refreshUser()
        {
            User user = ParseUser.CurrentUser as User;
            if (user != null && user.ObjectId != null)
            {
                user.FetchAsync();
            }
        }

        /// <summary>
        /// The rows of a reply as the game's own class.
        /// </summary>
        static List<T> toObjects<T>(object rows) where T : ParseObject, new()
        {
            return ((IEnumerable)rows).Cast<object>().Select(row => toObject<T>(row)).ToList();
        }

        /// <summary>
        /// A row of a reply as the game's own class, resolved the way a pointer field is read: the
        /// row itself when it already is a T, else a T carrying its id and fields.
        /// </summary>
        static T toObject<T>(object row) where T : ParseObject, new()
        {
            T typed = row as T;
            if (typed != null || row == null)
            {
                return typed;
            }
            ParseObject holder = new ParseObject("Reply");
            holder["row"] = row;
            return holder.Get<T>("row");
        }
    }
}
