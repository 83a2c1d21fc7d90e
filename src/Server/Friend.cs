/*
 * Maps a Parse "Friend" record that links an owner player to a friendee player and stores the
 * times of the last request and the last send. The name, picture and stage properties are not
 * stored; each reads through the friendee on every access, so friendee must be set and loaded
 * first.
 */
using System;

using Parse;

namespace Server
{
    [ParseClassName("Friend")]
    [Serializable]
    public class Friend : ParseObject
    {
        /// <summary>
        /// Empty constructor, so an instance can be created without any players.
        /// </summary>
        public Friend()
        {

        }
        /// <summary>
        /// Sets both links through the stored-field setters; the timestamps stay unset.
        /// </summary>
        public Friend(Player _owner, Player _friendee)
        {
            owner = _owner;
            friendee = _friendee;
        }

        [ParseFieldName("owner")]
        public Player owner
        {
            get { return GetProperty<Player>("owner"); }
            set { SetProperty<Player>(value, "owner"); }
        }

        [ParseFieldName("friendee")]
        public Player friendee
        {
            get { return GetProperty<Player>("friendee"); }
            set { SetProperty<Player>(value, "friendee"); }
        }

        public string name
        {
            get
            {
                return friendee.name;
            }
        }

        public string picture
        {
            get
            {
                // Builds the picture address by placing the friendee's facebookId between a fixed
                // prefix and the "/picture" suffix.
                return "https://graph.facebook.com/" + friendee.facebookId + "/picture";
            }
        }

        public int stage
        {
            get
            {
                return friendee.stage;
            }
        }

        [ParseFieldName("timeLastRequest")]
        public DateTime timeLastRequest
        {
            get { return GetProperty<DateTime>("timeLastRequest"); }
            set { SetProperty<DateTime>(value, "timeLastRequest"); }
        }

        [ParseFieldName("timeLastSend")]
        public DateTime timeLastSend
        {
            get { return GetProperty<DateTime>("timeLastSend"); }
            set { SetProperty<DateTime>(value, "timeLastSend"); }
        }
    }
}
