// Stand-in of the game's server (the cloud functions behind the Parse backend), written for this
// project; it is not the real server.
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// The replies of the functions: a dictionary with "ret" = "ok" plus the answered values, or
    /// "ret" = the reason of a refusal.
    /// </summary>
    internal static class Reply
    {
        public const string OkValue = "ok";

        public static Dictionary<string, object> Ok()
        {
            var reply = new Dictionary<string, object>();
            reply["ret"] = OkValue;
            return reply;
        }

        public static Dictionary<string, object> Refuse(string reason)
        {
            var reply = new Dictionary<string, object>();
            reply["ret"] = reason;
            return reply;
        }
    }
}
