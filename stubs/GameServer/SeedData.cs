// Stand-in of the game's server (the cloud functions behind the Parse backend), written for this
// project; it is not the real server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Parse;

namespace GameServer
{
    /// <summary>
    /// The server's data file, GameServerData.json (copied to GameServer/ beside the program): the
    /// catalogue rows (DataShopItem, DataFuncItem, DataCashItem), the notices, the achievements
    /// (DataAchieve, keyed by "id": goal "condition", reward "rewardCount"), and the server's
    /// settings (what a new account starts with, the oldest client version accepted, the ads).
    /// </summary>
    internal static class SeedData
    {
        public const string FileName = "GameServerData.json";

        /// <summary>
        /// The catalogue classes, each keyed by its "dataId" field.
        /// </summary>
        private static readonly string[] CatalogueClasses = { "DataShopItem", "DataFuncItem", "DataCashItem" };

        private static Dictionary<string, object> data;

        public static string NewUserName
        {
            get { return Convert.ToString(Setting("newUser", "name"), CultureInfo.InvariantCulture); }
        }

        public static int NewUserMoney
        {
            get { return Records.ToInt(Setting("newUser", "money")); }
        }

        /// <summary>
        /// The reward mails ({type, money}) that a new account finds in its mailbox.
        /// </summary>
        public static IEnumerable<Dictionary<string, object>> NewUserRewards
        {
            get { return Entries("newUser", "rewards"); }
        }

        /// <summary>
        /// The Facebook friends who play the game: {id, name, stage, mail, scores: [{stage, score}]}.
        /// </summary>
        public static IEnumerable<Dictionary<string, object>> FacebookFriends
        {
            get { return Entries("facebook", "friends"); }
        }

        /// <summary>
        /// The Facebook friends who don't play, as the graph answers them: {id, name, picture}.
        /// </summary>
        public static IEnumerable<Dictionary<string, object>> FacebookGraph
        {
            get { return Entries("facebook", "graph"); }
        }

        public static int MinClientVersion
        {
            get { return Records.ToInt(Setting("client", "minVersion")); }
        }

        public static int AdDailyLimit
        {
            get { return Records.ToInt(Setting("ads", "dailyLimit")); }
        }

        /// <summary>
        /// The dataId of the DataCashItem whose count is the gems given for one watched ad.
        /// </summary>
        public static string AdRewardItem
        {
            get { return Convert.ToString(Setting("ads", "rewardCashItem"), CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Saves every catalogue row, notice, achievement and Facebook friend's player of the file
        /// that the store does not hold yet.
        /// </summary>
        public static void Seed()
        {
            Dictionary<string, object> file = Data();
            foreach (string className in CatalogueClasses)
            {
                foreach (Dictionary<string, object> row in Rows(file, className))
                {
                    string dataId = Convert.ToString(row["dataId"], CultureInfo.InvariantCulture);
                    if (Records.First(className, stored => Records.Text(stored, "dataId") == dataId) == null)
                    {
                        Save(className, row);
                    }
                }
            }
            foreach (Dictionary<string, object> row in Rows(file, "Notice"))
            {
                object date = row["date"];
                if (Records.First("Notice", stored => Equals(stored["date"], date)) == null)
                {
                    Save("Notice", row);
                }
            }
            foreach (Dictionary<string, object> row in Rows(file, "DataAchieve"))
            {
                object id = row["id"];
                if (Records.First("DataAchieve", stored => Equals(stored["id"], id)) == null)
                {
                    Save("DataAchieve", row);
                }
            }
            FacebookFunctions.Seed();
        }

        private static void Save(string className, Dictionary<string, object> fields)
        {
            ParseObject row = Records.Create(className);
            foreach (KeyValuePair<string, object> field in fields)
            {
                row[field.Key] = field.Value;
            }
            row.SaveAsync();
        }

        private static IEnumerable<Dictionary<string, object>> Rows(Dictionary<string, object> file, string key)
        {
            object rows;
            if (!file.TryGetValue(key, out rows) || !(rows is List<object>))
            {
                throw new InvalidDataException(FileName + " has no list \"" + key + "\".");
            }
            return ((List<object>)rows).Cast<Dictionary<string, object>>();
        }

        public static IEnumerable<Dictionary<string, object>> Entries(object list)
        {
            return ((List<object>)list).Cast<Dictionary<string, object>>();
        }

        private static IEnumerable<Dictionary<string, object>> Entries(string section, string key)
        {
            return Entries(Setting(section, key));
        }

        private static object Setting(string section, string key)
        {
            object part;
            object value;
            if (!Data().TryGetValue(section, out part) || !(part is Dictionary<string, object>)
                || !((Dictionary<string, object>)part).TryGetValue(key, out value))
            {
                throw new InvalidDataException(FileName + " has no setting \"" + section + "." + key + "\".");
            }
            return value;
        }

        private static Dictionary<string, object> Data()
        {
            if (data == null)
            {
                string path = Path.Combine(AppContext.BaseDirectory, "GameServer", FileName);
                using (var reader = new JsonTextReader(new StreamReader(path)))
                {
                    reader.DateParseHandling = DateParseHandling.DateTime;
                    reader.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
                    data = (Dictionary<string, object>)Plain(JToken.ReadFrom(reader));
                }
            }
            return data;
        }

        /// <summary>
        /// JSON as the values a Parse row holds: objects as Dictionary&lt;string, object&gt;, arrays as
        /// List&lt;object&gt;, whole numbers as int, other numbers as float, dates as UTC DateTime.
        /// </summary>
        private static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var fields = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        fields[property.Name] = Plain(property.Value);
                    }
                    return fields;
                case JTokenType.Array:
                    return ((JArray)token).Select(Plain).ToList();
                case JTokenType.Integer:
                    return token.Value<int>();
                case JTokenType.Float:
                    return token.Value<float>();
                case JTokenType.Date:
                    return token.Value<DateTime>();
                case JTokenType.Null:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
