// Stand-in of the game's server (the cloud functions behind the Parse backend), written for this
// project; it is not the real server.
using System.Collections.Generic;
using Parse;

namespace GameServer
{
    /// <summary>
    /// Achievements: one Achieve row per player and achievement id, completed by the client and
    /// then claimed once for the reward of the DataAchieve row of that id.
    /// </summary>
    internal static class AchieveFunctions
    {
        // Achieve.status: completed, then claimed.
        private const int Completed = 1;
        private const int Claimed = 2;

        public static void Register()
        {
            Server.Register("getAchieves", GetAchieves);
            Server.Register("completeAchieve", CompleteAchieve);
            Server.Register("claimAchieve", ClaimAchieve);
        }

        /// <summary>
        /// The player's Achieve rows ("achieves").
        /// </summary>
        private static Dictionary<string, object> GetAchieves(IDictionary<string, object> parameters)
        {
            ParseObject player = Records.PlayerOf(Records.SessionUser());
            Dictionary<string, object> reply = Reply.Ok();
            reply["achieves"] = Records.Where("Achieve", row => Records.Same(row["player"], player));
            return reply;
        }

        /// <summary>
        /// {id}: marks the achievement completed (again is harmless); answers "id".
        /// </summary>
        private static Dictionary<string, object> CompleteAchieve(IDictionary<string, object> parameters)
        {
            ParseObject player = Records.PlayerOf(Records.SessionUser());
            string id = Id(parameters);
            ParseObject row = Row(player, id);
            if (row == null)
            {
                row = Records.Create("Achieve");
                row["player"] = player;
                row["achieveId"] = id;
                row["status"] = Completed;
                row.SaveAsync();
            }
            Dictionary<string, object> reply = Reply.Ok();
            reply["id"] = id;
            return reply;
        }

        /// <summary>
        /// {id}: claims a completed achievement once ("AchieveNotCompleted", "AlreadyClaimed") and
        /// gives its DataAchieve's rewardCount gems ("InvalidAchieve" without one); answers "id".
        /// </summary>
        private static Dictionary<string, object> ClaimAchieve(IDictionary<string, object> parameters)
        {
            ParseUser user = Records.SessionUser();
            ParseObject player = Records.PlayerOf(user);
            string id = Id(parameters);
            ParseObject data = Records.First("DataAchieve", stored => Records.Text(stored, "id") == id);
            if (data == null)
            {
                throw new Refusal("InvalidAchieve");
            }
            ParseObject row = Row(player, id);
            if (row == null)
            {
                throw new Refusal("AchieveNotCompleted");
            }
            if (Records.Int(row, "status") == Claimed)
            {
                throw new Refusal("AlreadyClaimed");
            }
            row["status"] = Claimed;
            row.SaveAsync();
            Records.GiveMoney(user, Records.Int(data, "rewardCount"), "claimAchieve", id, Records.Text(data, "rewardItem"));
            Dictionary<string, object> reply = Reply.Ok();
            reply["id"] = id;
            return reply;
        }

        private static string Id(IDictionary<string, object> parameters)
        {
            string id = Records.Text(parameters, "id");
            if (string.IsNullOrEmpty(id))
            {
                throw new Refusal("InvalidAchieve");
            }
            return id;
        }

        private static ParseObject Row(ParseObject player, string id)
        {
            return Records.First("Achieve", row => Records.Same(row["player"], player) && Records.Text(row, "achieveId") == id);
        }
    }
}
