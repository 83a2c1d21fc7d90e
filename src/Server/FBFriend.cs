/*
 * Builds a plain friend entry from a parsed JSON dictionary that has id and name and an optional
 * nested picture, data, url path.
 */
using System.Collections.Generic;

namespace Server
{
    public class FBFriend
    {
        public string id;
        public string name;
        public string picture;

        public FBFriend(object data)
        {
            // Throws if data is not a Dictionary<string, object> or lacks id or name; only picture
            // is optional.
            Dictionary<string, object> friendDic = (Dictionary<string, object>)data;

            id = friendDic["id"].ToString();
            name = friendDic["name"].ToString();

            if (friendDic.ContainsKey("picture"))
            {
                Dictionary<string, object> picDatadic = friendDic["picture"] as Dictionary<string, object>;
                if (picDatadic.ContainsKey("data"))
                {
                    Dictionary<string, object> picDic = picDatadic["data"] as Dictionary<string, object>;
                    picture = picDic["url"] as string;
                }
            }
        }
    }
}
