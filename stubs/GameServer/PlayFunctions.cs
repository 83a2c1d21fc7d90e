// Stand-in of the game's server (the cloud functions behind the Parse backend), written for this
// project; it is not the real server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Parse;

namespace GameServer
{
    /// <summary>
    /// Stage plays and progress: play logs (LogPlay), one Score row per player and stage, the
    /// player's heroes (Character rows), and each stage's difficulty computed from all players'
    /// scores.
    /// </summary>
    internal static class PlayFunctions
    {
        // LogPlay.status holds the member names of the game's Server.PlayStatus.
        private const string PlayStart = "Start";
        private const string PlayComplete = "Complete";
        private const string PlayFail = "Fail";

        // Character.status holds the number of the game's Server.CharacterStatus.Usable.
        private const int CharacterUsable = 0;

        public static void Register()
        {
            Server.Register("syncProgress", SyncProgress);
            Server.Register("startStage", StartStage);
            Server.Register("completeStage", CompleteStage);
            Server.Register("failStage", FailStage);
            Server.Register("getDifficulty", GetDifficulty);
        }

        /// <summary>
        /// The player's Score rows ("scores") and Character rows ("characters").
        /// </summary>
        private static Dictionary<string, object> SyncProgress(IDictionary<string, object> parameters)
        {
            ParseObject player = Records.PlayerOf(Records.SessionUser());
            Dictionary<string, object> reply = Reply.Ok();
            reply["scores"] = Records.Where("Score", row => Records.Same(row["player"], player));
            reply["characters"] = Records.Where("Character", row => Records.Same(row["owner"], player));
            return reply;
        }

        /// <summary>
        /// {stage}: logs the start of a play and counts it on the player; answers the play's key
        /// ("playKey", the LogPlay id) that the client sends back when the play ends.
        /// </summary>
        private static Dictionary<string, object> StartStage(IDictionary<string, object> parameters)
        {
            ParseUser user = Records.SessionUser();
            ParseObject player = Records.PlayerOf(user);
            int stage = Stage(parameters);
            ParseObject connection = Records.Where("LogConnect", row => Records.Same(row["user"], user))
                .OrderByDescending(row => row.CreatedAt)
                .FirstOrDefault();
            ParseObject log = Records.Create("LogPlay");
            log["user"] = user;
            log["player"] = player;
            log["stage"] = stage;
            log["connectId"] = connection == null ? null : connection.ObjectId;
            log["status"] = PlayStart;
            log["score"] = 0;
            log["time"] = 0;
            log.SaveAsync();
            player["countPlay"] = Records.Int(player, "countPlay") + 1;
            player.SaveAsync();
            Dictionary<string, object> reply = Reply.Ok();
            reply["playKey"] = log.ObjectId;
            return reply;
        }

        /// <summary>
        /// {playKey, stage, score, time, characters}: a cleared stage. Counts a try and a success on
        /// the Score row (the tries up to the first success in countTryFirstClear); without a play key
        /// (the client's progress push) it counts none, unless the row has no success yet: that is
        /// a clear the server has not counted, and the client reads a stage as cleared from it.
        /// Keeps the best score and the play that made it, raises the player's and user's stage,
        /// closes the play log, and keeps each hero given ({type, level, weapon, armor, skill}; one
        /// row per type).
        /// </summary>
        private static Dictionary<string, object> CompleteStage(IDictionary<string, object> parameters)
        {
            ParseUser user = Records.SessionUser();
            ParseObject player = Records.PlayerOf(user);
            int stage = Stage(parameters);
            string playKey = Records.Text(parameters, "playKey");
            int score = Records.Int(parameters, "score", 0);
            int time = Records.Int(parameters, "time", 0);

            ParseObject row = ScoreRow(player, stage);
            int successes = Records.Int(row, "countSuccess");
            if (!string.IsNullOrEmpty(playKey) || successes == 0)
            {
                int tries = Records.Int(row, "countTry") + 1;
                row["countTry"] = tries;
                if (successes == 0)
                {
                    row["countTryFirstClear"] = tries;
                }
                row["countSuccess"] = successes + 1;
                row["scoreTotal"] = Records.Int(row, "scoreTotal") + score;
            }
            if (score > Records.Int(row, "scoreMax"))
            {
                row["scoreMax"] = score;
                row["bestPlayId"] = playKey;
            }
            Records.SaveChanged(row);

            if (stage > Records.Int(player, "stage"))
            {
                player["stage"] = stage;
                player.SaveAsync();
            }
            if (stage > Records.Int(user, "stage"))
            {
                user["stage"] = stage;
                Records.SaveChanged(user);
            }
            EndPlay(user, playKey, PlayComplete, score, time);
            KeepCharacters(player, parameters);
            return Reply.Ok();
        }

        /// <summary>
        /// {playKey, stage, time}: a failed play. Counts a try on the Score row and closes the play
        /// log; answers the time back.
        /// </summary>
        private static Dictionary<string, object> FailStage(IDictionary<string, object> parameters)
        {
            ParseUser user = Records.SessionUser();
            ParseObject player = Records.PlayerOf(user);
            int stage = Stage(parameters);
            int time = Records.Int(parameters, "time", 0);
            ParseObject row = ScoreRow(player, stage);
            row["countTry"] = Records.Int(row, "countTry") + 1;
            Records.SaveChanged(row);
            EndPlay(user, Records.Text(parameters, "playKey"), PlayFail, 0, time);
            Dictionary<string, object> reply = Reply.Ok();
            reply["time"] = time;
            return reply;
        }

        /// <summary>
        /// {stage}: the stage's Difficulty row ("difficulty"), brought up to date from every player's
        /// Score rows. avgTry: the mean of the tries needed for the first clear (0 while nobody has
        /// cleared it). rank: from the share of the stages cleared so far that are easier (a lower
        /// avgTry), 1 for the hardest up to 100 for one with none easier (100 while fewer than two
        /// stages have been cleared). factor: avgTry over the mean avgTry of those stages (1
        /// without data).
        /// </summary>
        private static Dictionary<string, object> GetDifficulty(IDictionary<string, object> parameters)
        {
            int stage = Stage(parameters);
            Records.SessionUser();
            Dictionary<int, double> averages = Records.Where("Score", row => Records.Int(row, "countSuccess") > 0)
                .GroupBy(row => Records.Int(row, "stage"))
                .ToDictionary(group => group.Key,
                    group => group.Average(row => (double)Math.Max(1, Records.Int(row, "countTryFirstClear"))));

            double average;
            bool known = averages.TryGetValue(stage, out average);
            int rank = 100;
            float factor = 1f;
            if (known)
            {
                if (averages.Count >= 2)
                {
                    int easier = averages.Values.Count(other => other < average);
                    rank = 100 - (int)Math.Round(99.0 * easier / (averages.Count - 1));
                }
                factor = (float)(average / averages.Values.Average());
            }

            ParseObject difficulty = Records.First("Difficulty", row => Records.Int(row, "stage") == stage)
                ?? Records.Create("Difficulty");
            difficulty["stage"] = stage;
            difficulty["avgTry"] = known ? (float)average : 0f;
            difficulty["rank"] = rank;
            difficulty["factor"] = factor;
            difficulty.SaveAsync();
            Dictionary<string, object> reply = Reply.Ok();
            reply["difficulty"] = difficulty;
            return reply;
        }

        private static int Stage(IDictionary<string, object> parameters)
        {
            int stage = Records.Int(parameters, "stage", 0);
            if (stage < 1)
            {
                throw new Refusal("InvalidStage");
            }
            return stage;
        }

        /// <summary>
        /// The player's Score row of the stage; a new one with zero counts when there is none.
        /// </summary>
        public static ParseObject ScoreRow(ParseObject player, int stage)
        {
            ParseObject row = Records.First("Score",
                stored => Records.Same(stored["player"], player) && Records.Int(stored, "stage") == stage);
            if (row == null)
            {
                row = Records.Create("Score");
                row["player"] = player;
                row["stage"] = stage;
                row["scoreMax"] = 0;
                row["scoreTotal"] = 0;
                row["countTry"] = 0;
                row["countSuccess"] = 0;
                row["countTryFirstClear"] = 0;
                row["revision"] = 0;
            }
            return row;
        }

        /// <summary>
        /// Closes the user's play log with that key, if there is one (a progress upload has none).
        /// </summary>
        private static void EndPlay(ParseObject user, string playKey, string status, int score, int time)
        {
            ParseObject log = Records.ById("LogPlay", playKey);
            if (log == null || !Records.Same(log["user"], user))
            {
                return;
            }
            log["status"] = status;
            log["score"] = score;
            log["time"] = time;
            log.SaveAsync();
        }

        private static void KeepCharacters(ParseObject player, IDictionary<string, object> parameters)
        {
            object given;
            if (!parameters.TryGetValue("characters", out given) || !(given is IEnumerable))
            {
                return;
            }
            foreach (IDictionary<string, object> hero in ((IEnumerable)given).OfType<IDictionary<string, object>>())
            {
                string type = Records.Text(hero, "type");
                if (string.IsNullOrEmpty(type))
                {
                    continue;
                }
                ParseObject row = Records.First("Character",
                    stored => Records.Same(stored["owner"], player) && Records.Text(stored, "type") == type);
                if (row == null)
                {
                    row = Records.Create("Character");
                    row["owner"] = player;
                    row["type"] = type;
                    row["status"] = CharacterUsable;
                }
                row["level"] = Records.Int(hero, "level", 0);
                row["weapon"] = Records.Text(hero, "weapon");
                row["armor"] = Records.Text(hero, "armor");
                row["skill"] = Records.Text(hero, "skill");
                row.SaveAsync();
            }
        }
    }
}
