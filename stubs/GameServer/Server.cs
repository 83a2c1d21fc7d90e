// Stand-in of the game's server (the cloud functions behind the Parse backend), written for this
// project; it is not the real server. It answers in process, on the same in-memory Parse store.
using System;
using System.Collections.Generic;
using Parse;

namespace GameServer
{
    /// <summary>
    /// Start of the server stand-in. Start registers one cloud function with ParseCloud for every call
    /// that the game's client makes, and seeds the store with the catalogue rows of
    /// GameServerData.json. The functions run one at a time (as one server process would handle one
    /// request after another) and answer a dictionary whose "ret" is "ok" or the reason of a refusal.
    /// </summary>
    public static class Server
    {
        private static readonly object gate = new object();

        /// <summary>
        /// Registers the functions and seeds the store. Calling it again registers the same functions
        /// again and adds only the catalogue rows that are missing (after ParseStore.Clear, all).
        /// </summary>
        public static void Start()
        {
            lock (gate)
            {
                SeedData.Seed();
                AccountFunctions.Register();
                PlayFunctions.Register();
                ShopFunctions.Register();
                MailFunctions.Register();
                AchieveFunctions.Register();
                FacebookFunctions.Register();
            }
        }

        /// <summary>
        /// Registers one function. A Refusal thrown inside it becomes the reply {"ret": reason}; any
        /// other exception faults the caller's task, as a server error would.
        /// </summary>
        internal static void Register(string name, Func<IDictionary<string, object>, Dictionary<string, object>> function)
        {
            ParseCloud.RegisterFunction(name, parameters =>
            {
                lock (gate)
                {
                    try
                    {
                        return function(parameters);
                    }
                    catch (Refusal refusal)
                    {
                        return Reply.Refuse(refusal.Message);
                    }
                }
            });
        }
    }
}
