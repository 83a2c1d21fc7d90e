// Stand-in of the game's server (the cloud functions behind the Parse backend), written for this
// project; it is not the real server.
using System;
using System.Collections.Generic;
using System.Linq;
using Parse;

namespace GameServer
{
    /// <summary>
    /// The mailbox: heart mails between players (Mail), reward mails (Reward) and notices (Notice).
    /// </summary>
    internal static class MailFunctions
    {
        // Mail.type holds the number of the game's Server.MailType, Mail.status and Reward.status
        // the number of Server.MailStatus.
        internal const int HeartSend = 0;
        internal const int HeartRequest = 1;
        private const int Delivered = 0;
        private const int Claimed = 1;

        // Notice.status of the notices that are shown.
        private const int NoticeShown = 1;

        public static void Register()
        {
            Server.Register("requestHeart", RequestHeart);
            Server.Register("getMail", GetMail);
            Server.Register("claimMail", ClaimMail);
            Server.Register("getReward", GetReward);
            Server.Register("claimReward", ClaimReward);
            Server.Register("getNotices", GetNotices);
        }

        /// <summary>
        /// {friendeeId}: asks that player (a Player id) for a heart with a HeartRequest mail;
        /// "MailAlreadyExists" while an earlier request to it is not answered.
        /// </summary>
        private static Dictionary<string, object> RequestHeart(IDictionary<string, object> parameters)
        {
            ParseObject player = Records.PlayerOf(Records.SessionUser());
            ParseObject friendee = Records.ById("Player", Records.Text(parameters, "friendeeId"));
            if (friendee == null || Records.Same(friendee, player))
            {
                throw new Refusal("FriendNotFound");
            }
            if (Records.First("Mail", row => Records.Same(row["owner"], friendee) && Records.Same(row["sender"], player)
                && Records.Int(row, "type") == HeartRequest && Records.Int(row, "status") == Delivered) != null)
            {
                throw new Refusal("MailAlreadyExists");
            }
            SendMail(player, friendee, HeartRequest);
            NoteFriend(player, friendee, "timeLastRequest");
            return Reply.Ok();
        }

        /// <summary>
        /// The player's unclaimed mails ("mails"), each with its sender.
        /// </summary>
        private static Dictionary<string, object> GetMail(IDictionary<string, object> parameters)
        {
            ParseObject player = Records.PlayerOf(Records.SessionUser());
            Dictionary<string, object> reply = Reply.Ok();
            reply["mails"] = Records.Where("Mail", row => Records.Same(row["owner"], player)
                && Records.Int(row, "status") == Delivered);
            return reply;
        }

        /// <summary>
        /// {mailId}: claims one of the player's mails. Claiming a HeartRequest answers it: a HeartSend
        /// mail goes to the asking player. (The heart of a claimed HeartSend is added by the client.)
        /// </summary>
        private static Dictionary<string, object> ClaimMail(IDictionary<string, object> parameters)
        {
            ParseObject player = Records.PlayerOf(Records.SessionUser());
            ParseObject mail = Records.ById("Mail", Records.Text(parameters, "mailId"));
            if (mail == null || !Records.Same(mail["owner"], player))
            {
                throw new Refusal("MailNotFound");
            }
            if (Records.Int(mail, "status") != Delivered)
            {
                throw new Refusal("AlreadyClaimed");
            }
            mail["status"] = Claimed;
            mail["timeClaimed"] = DateTime.UtcNow;
            Records.SaveChanged(mail);
            var sender = mail["sender"] as ParseObject;
            if (Records.Int(mail, "type") == HeartRequest && sender != null)
            {
                SendMail(player, sender, HeartSend);
                NoteFriend(player, sender, "timeLastSend");
            }
            Dictionary<string, object> reply = Reply.Ok();
            reply["mailId"] = mail.ObjectId;
            return reply;
        }

        /// <summary>
        /// The player's unclaimed rewards ("rewards").
        /// </summary>
        private static Dictionary<string, object> GetReward(IDictionary<string, object> parameters)
        {
            ParseObject player = Records.PlayerOf(Records.SessionUser());
            Dictionary<string, object> reply = Reply.Ok();
            reply["rewards"] = Records.Where("Reward", row => Records.Same(row["owner"], player)
                && Records.Int(row, "status") == Delivered);
            return reply;
        }

        /// <summary>
        /// {rewardId}: claims one of the player's rewards; a reward of gems (any type but "heart",
        /// whose hearts the client adds) gives its money. Answers "rewardId" and "money".
        /// </summary>
        private static Dictionary<string, object> ClaimReward(IDictionary<string, object> parameters)
        {
            ParseUser user = Records.SessionUser();
            ParseObject player = Records.PlayerOf(user);
            ParseObject reward = Records.ById("Reward", Records.Text(parameters, "rewardId"));
            if (reward == null || !Records.Same(reward["owner"], player))
            {
                throw new Refusal("RewardNotFound");
            }
            if (Records.Int(reward, "status") != Delivered)
            {
                throw new Refusal("AlreadyClaimed");
            }
            reward["status"] = Claimed;
            reward["timeClaimed"] = DateTime.UtcNow;
            Records.SaveChanged(reward);
            if (Records.Text(reward, "type") != "heart" && Records.Int(reward, "money") > 0)
            {
                Records.GiveMoney(user, Records.Int(reward, "money"), "claimReward", reward.ObjectId, Records.Text(reward, "type"));
            }
            Dictionary<string, object> reply = Reply.Ok();
            reply["rewardId"] = reward.ObjectId;
            reply["money"] = Records.Int(user, "money");
            return reply;
        }

        /// <summary>
        /// The shown notices ("notices"), newest first.
        /// </summary>
        private static Dictionary<string, object> GetNotices(IDictionary<string, object> parameters)
        {
            Records.SessionUser();
            Dictionary<string, object> reply = Reply.Ok();
            reply["notices"] = Records.Where("Notice", row => Records.Int(row, "status") == NoticeShown)
                .OrderByDescending(row => row["date"] is DateTime ? (DateTime)row["date"] : DateTime.MinValue)
                .ToList();
            return reply;
        }

        /// <summary>
        /// Delivers the data file's reward mails for a new account (newUser.rewards) to its player.
        /// </summary>
        public static void GiveNewUserRewards(ParseObject player)
        {
            foreach (Dictionary<string, object> gift in SeedData.NewUserRewards)
            {
                ParseObject reward = Records.Create("Reward");
                reward["owner"] = player;
                reward["type"] = gift["type"];
                reward["money"] = gift["money"];
                reward["status"] = Delivered;
                reward["revision"] = 0;
                reward.SaveAsync();
            }
        }

        public static void SendMail(ParseObject sender, ParseObject owner, int type)
        {
            ParseObject mail = Records.Create("Mail");
            mail["owner"] = owner;
            mail["sender"] = sender;
            mail["type"] = type;
            mail["status"] = Delivered;
            mail["revision"] = 0;
            mail.SaveAsync();
        }

        /// <summary>
        /// Sets the time field of the Friend row owner → friendee, when they are friends.
        /// </summary>
        private static void NoteFriend(ParseObject owner, ParseObject friendee, string timeField)
        {
            ParseObject friend = Records.First("Friend",
                row => Records.Same(row["owner"], owner) && Records.Same(row["friendee"], friendee));
            if (friend != null)
            {
                friend[timeField] = DateTime.UtcNow;
                friend.SaveAsync();
            }
        }
    }
}
