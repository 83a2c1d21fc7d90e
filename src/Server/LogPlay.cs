/*
 * Maps a Parse "LogPlay" record of one play: user, player, stage, a connectId string, a status, a
 * score and a time.
 */
using Parse;
using System;

namespace Server
{
    [ParseClassName("LogPlay")]
    public class LogPlay : ParseObject
    {
        [ParseFieldName("user")]
        public User user
        {
            get { return GetProperty<User>("user"); }
            set { SetProperty<User>(value, "user"); }
        }

        [ParseFieldName("player")]
        public Player player
        {
            get { return GetProperty<Player>("player"); }
            set { SetProperty<Player>(value, "player"); }
        }

        [ParseFieldName("stage")]
        public int stage
        {
            get { return GetProperty<int>("stage"); }
            set { SetProperty<int>(value, "stage"); }
        }

        [ParseFieldName("connectId")]
        public string connectId
        {
            get { return GetProperty<string>("connectId"); }
            set { SetProperty<string>(value, "connectId"); }
        }

        [ParseFieldName("status")]
        public PlayStatus status
        {
            get
            {
                // Unlike the int-backed enums in the other records, status is stored as its member
                // name, so the getter parses the string back into a PlayStatus.
                string value = GetProperty<string>("status");
                // Enum.Parse throws if the stored text is null or names no PlayStatus member, so
                // reading an unset status fails.
                return (PlayStatus)global::System.Enum.Parse(typeof(PlayStatus), value);
            }
            // Writes the enum's name with ToString, the same text the getter parses back. A value
            // that is not a defined member is written as its number, which Enum.Parse also
            // accepts.
            set { SetProperty<string>(value.ToString(), "status"); }
        }

        [ParseFieldName("score")]
        public int score
        {
            get { return GetProperty<int>("score"); }
            set { SetProperty<int>(value, "score"); }
        }

        [ParseFieldName("time")]
        public int time
        {
            get { return GetProperty<int>("time"); }
            set { SetProperty<int>(value, "time"); }
        }
    }
}
