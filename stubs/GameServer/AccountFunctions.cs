// Stand-in of the game's server (the cloud functions behind the Parse backend), written for this
// project; it is not the real server.
using System;
using System.Collections.Generic;
using System.Linq;
using Parse;

namespace GameServer
{
    /// <summary>
    /// Accounts: sign-in of a device account (found or created by its id and key, with its Player),
    /// the game's login and version check, connect, logout, and Facebook link/unlink (through the
    /// Facebook stand-in, FacebookFunctions).
    /// </summary>
    internal static class AccountFunctions
    {
        public static void Register()
        {
            Server.Register("signIn", SignIn);
            Server.Register("login", Login);
            Server.Register("checkClient", CheckClient);
            Server.Register("connect", Connect);
            Server.Register("logout", Logout);
            Server.Register("link", Link);
            Server.Register("unlink", Unlink);
        }

        /// <summary>
        /// {userId, userKey}: signs in the user whose username is userId, creating it (with the
        /// money and reward mails of the data file and a new Player) on its first sign-in; refuses
        /// "WrongUserKey" when the key is not the one it was created with.
        /// </summary>
        private static Dictionary<string, object> SignIn(IDictionary<string, object> parameters)
        {
            string userId = Records.Text(parameters, "userId");
            string userKey = Records.Text(parameters, "userKey");
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(userKey))
            {
                throw new Refusal("InvalidUser");
            }
            ParseUser user = (ParseUser)Records.First("_User", row => Records.Text(row, "username") == userId);
            bool created = user == null;
            if (created)
            {
                user = Records.Create("_User") as ParseUser ?? new ParseUser();
                user.Username = userId;
                user["connectKey"] = userKey;
                user["name"] = SeedData.NewUserName;
                user["stage"] = 0;
                user["money"] = SeedData.NewUserMoney;
                user["itemTime"] = 0;
                user["itemRevive"] = 0;
                user["revision"] = 0;
            }
            else if (Records.Text(user, "connectKey") != userKey)
            {
                throw new Refusal("WrongUserKey");
            }
            if (user["player"] == null)
            {
                ParseObject player = Records.Create("Player");
                player["name"] = Records.Text(user, "name");
                player["linkId"] = userId;
                player["stage"] = Records.Int(user, "stage");
                player["countConnect"] = 0;
                player["countPlay"] = 0;
                player.SaveAsync();
                user["player"] = player;
            }
            if (created)
            {
                MailFunctions.GiveNewUserRewards(user["player"] as ParseObject);
            }
            user.SaveAsync();
            ParseUser.SetCurrentUser(user);
            return Reply.Ok();
        }

        /// <summary>
        /// The game's own "login" call (Server.Process.login): accepts a signed-in user with a player.
        /// </summary>
        private static Dictionary<string, object> Login(IDictionary<string, object> parameters)
        {
            Records.PlayerOf(Records.SessionUser());
            return Reply.Ok();
        }

        /// <summary>
        /// {version}: accepts clients from the data file's client.minVersion on; else "UpdateRequired".
        /// </summary>
        private static Dictionary<string, object> CheckClient(IDictionary<string, object> parameters)
        {
            if (Records.Int(parameters, "version", 0) < SeedData.MinClientVersion)
            {
                throw new Refusal("UpdateRequired");
            }
            return Reply.Ok();
        }

        /// <summary>
        /// Starts a session of play: logs the connection (LogConnect), counts it on the player and
        /// answers its id as "logKey".
        /// </summary>
        private static Dictionary<string, object> Connect(IDictionary<string, object> parameters)
        {
            ParseUser user = Records.SessionUser();
            ParseObject player = Records.PlayerOf(user);
            ParseObject log = Records.Create("LogConnect");
            log["user"] = user;
            log["ip"] = "127.0.0.1";
            log.SaveAsync();
            player["countConnect"] = Records.Int(player, "countConnect") + 1;
            player["timeConnect"] = DateTime.UtcNow;
            player.SaveAsync();
            Dictionary<string, object> reply = Reply.Ok();
            reply["logKey"] = log.ObjectId;
            return reply;
        }

        private static Dictionary<string, object> Logout(IDictionary<string, object> parameters)
        {
            Records.SessionUser();
            ParseUser.SetCurrentUser(null);
            return Reply.Ok();
        }

        /// <summary>
        /// {signIn}: links the user and its player to its Facebook account (answered as
        /// "facebookId"). With signIn it signs in to Facebook first (the Account button); without
        /// (after every login) the user must still be signed in from an earlier link, as Facebook
        /// keeps its session, else "FacebookNotSignedIn". The player becomes its Facebook friends'
        /// friend.
        /// </summary>
        private static Dictionary<string, object> Link(IDictionary<string, object> parameters)
        {
            ParseUser user = Records.SessionUser();
            ParseObject player = Records.PlayerOf(user);
            string facebookId = Records.Text(user, "facebookId");
            if (string.IsNullOrEmpty(facebookId))
            {
                if (Records.Text(parameters, "signIn") != bool.TrueString)
                {
                    throw new Refusal("FacebookNotSignedIn");
                }
                facebookId = FacebookFunctions.SignIn(user);
            }
            user["facebookId"] = facebookId;
            player["facebookId"] = facebookId;
            player.SaveAsync();
            Records.SaveChanged(user);
            FacebookFunctions.MakeFriends(player);
            Dictionary<string, object> reply = Reply.Ok();
            reply["facebookId"] = facebookId;
            return reply;
        }

        /// <summary>
        /// Removes the Facebook id from the user and its player, which signs it out of Facebook;
        /// "NotLinked" when there is none.
        /// </summary>
        private static Dictionary<string, object> Unlink(IDictionary<string, object> parameters)
        {
            ParseUser user = Records.SessionUser();
            ParseObject player = Records.PlayerOf(user);
            if (string.IsNullOrEmpty(Records.Text(player, "facebookId")))
            {
                throw new Refusal("NotLinked");
            }
            user["facebookId"] = null;
            player["facebookId"] = null;
            player.SaveAsync();
            Records.SaveChanged(user);
            return Reply.Ok();
        }
    }
}
