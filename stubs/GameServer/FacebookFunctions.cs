// Stand-in of Facebook's sign-in and friend list, as the game's server sees them, and of its pictures'
// addresses, written for this project; it is not Facebook. The sign-in is accepted at once, the
// friends are the data file's (GameServerData.json, "facebook"), and a picture is a blank image.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Parse;

namespace GameServer
{
    /// <summary>
    /// The Facebook side of accounts: the id a user signs in with, its friends who play the game
    /// (seeded Player rows with Score rows, made the player's friends when it links) and those who
    /// don't (the graph entries {id, name, picture: {data: {url}}}), and the pictures' addresses.
    /// </summary>
    internal static class FacebookFunctions
    {
        public static void Register()
        {
            Server.Register("getFriends", GetFriends);
            UnityEngine.WWW.answer = Picture;
        }

        /// <summary>
        /// The answer at a picture's address, https://graph.facebook.com/{id}/picture: asked with
        /// "redirect=false", the JSON {data: {url}} that gives that address; else the picture, a
        /// blank image (no text). Null at any other address.
        /// </summary>
        private static string Picture(string url)
        {
            string address = url.Split('?')[0];
            if (!address.StartsWith("https://graph.facebook.com/") || !address.EndsWith("/picture"))
            {
                return null;
            }
            return url.Contains("redirect=false") ? JsonConvert.SerializeObject(new { data = new { url = address } }) : string.Empty;
        }

        /// <summary>
        /// The Facebook id that signing in gives the user: its own, the same at every sign-in.
        /// </summary>
        public static string SignIn(ParseObject user)
        {
            return "fb" + user.ObjectId;
        }

        /// <summary>
        /// Saves a Player row, with a Score row for each of its scores, for every friend who plays
        /// and is not in the store yet.
        /// </summary>
        public static void Seed()
        {
            foreach (Dictionary<string, object> friend in SeedData.FacebookFriends)
            {
                if (PlayerOf(friend) != null)
                {
                    continue;
                }
                ParseObject player = Records.Create("Player");
                player["name"] = friend["name"];
                player["facebookId"] = friend["id"];
                player["stage"] = friend["stage"];
                player["countConnect"] = 0;
                player["countPlay"] = 0;
                player.SaveAsync();
                foreach (Dictionary<string, object> played in SeedData.Entries(friend["scores"]))
                {
                    ParseObject score = PlayFunctions.ScoreRow(player, Records.ToInt(played["stage"]));
                    score["scoreMax"] = played["score"];
                    score["scoreTotal"] = played["score"];
                    score["countTry"] = 1;
                    score["countSuccess"] = 1;
                    score["countTryFirstClear"] = 1;
                    score.SaveAsync();
                }
            }
        }

        /// <summary>
        /// Makes the player a friend of every friend who plays (a Friend row from the player to
        /// each, made once); a new friend's mail of the data file ("HeartSend", "HeartRequest")
        /// comes with it.
        /// </summary>
        public static void MakeFriends(ParseObject player)
        {
            foreach (Dictionary<string, object> friend in SeedData.FacebookFriends)
            {
                ParseObject friendee = PlayerOf(friend);
                if (Records.First("Friend", row => Records.Same(row["owner"], player) && Records.Same(row["friendee"], friendee)) != null)
                {
                    continue;
                }
                ParseObject row = Records.Create("Friend");
                row["owner"] = player;
                row["friendee"] = friendee;
                row.SaveAsync();
                if (friend["mail"] != null)
                {
                    int type = (string)friend["mail"] == "HeartSend" ? MailFunctions.HeartSend : MailFunctions.HeartRequest;
                    MailFunctions.SendMail(friendee, player, type);
                }
            }
        }

        /// <summary>
        /// The linked player's friends: its Friend rows ("friends", each with its friendee) and the
        /// Facebook friends who don't play ("graph"); "NotLinked" when the player has no Facebook id.
        /// </summary>
        private static Dictionary<string, object> GetFriends(IDictionary<string, object> parameters)
        {
            ParseObject player = Records.PlayerOf(Records.SessionUser());
            if (string.IsNullOrEmpty(Records.Text(player, "facebookId")))
            {
                throw new Refusal("NotLinked");
            }
            Dictionary<string, object> reply = Reply.Ok();
            reply["friends"] = Records.Where("Friend", row => Records.Same(row["owner"], player));
            reply["graph"] = SeedData.FacebookGraph.ToList();
            return reply;
        }

        private static ParseObject PlayerOf(Dictionary<string, object> friend)
        {
            string facebookId = (string)friend["id"];
            return Records.First("Player", row => Records.Text(row, "facebookId") == facebookId);
        }
    }
}
