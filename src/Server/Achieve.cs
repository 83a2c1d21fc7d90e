/*
 * Maps a Parse "Achieve" record to typed properties that link a player to an achievement id and an
 * integer status. Each getter and setter reads or writes the stored field whose key matches its
 * attribute.
 */
using Parse;
using UnityEngine;

namespace Server
{
    [ParseClassName("Achieve")]
    public class Achieve : ParseObject
    {
        [ParseFieldName("player")]
        public Player player
        {
            get { return GetProperty<Player>("player"); }
            set { SetProperty<Player>(value, "player"); }
        }

        [ParseFieldName("achieveId")]
        public string achieveId
        {
            get { return GetProperty<string>("achieveId"); }
            set { SetProperty<string>(value, "achieveId"); }
        }

        [ParseFieldName("status")]
        public int status
        {
            get { return GetProperty<int>("status"); }
            set { SetProperty<int>(value, "status"); }
        }
    }
}
