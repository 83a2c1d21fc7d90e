// Stand-in of the game's server (the cloud functions behind the Parse backend), written for this
// project; it is not the real server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Parse;

namespace GameServer
{
    /// <summary>
    /// The server's plain work on the Parse store: rows by class name and field name (the field
    /// names of the game's [ParseFieldName] attributes), the signed-in user and its player, request
    /// parameters, and the money and item logs.
    /// </summary>
    internal static class Records
    {
        /// <summary>
        /// A new, unsaved row; an instance of the game's class when the game has registered it.
        /// </summary>
        public static ParseObject Create(string className)
        {
            return ParseObject.Create(className);
        }

        public static List<ParseObject> Where(string className, Func<ParseObject, bool> match)
        {
            return ParseStore.All(className).Where(match).ToList();
        }

        public static ParseObject First(string className, Func<ParseObject, bool> match)
        {
            return ParseStore.All(className).FirstOrDefault(match);
        }

        public static ParseObject ById(string className, string objectId)
        {
            if (string.IsNullOrEmpty(objectId))
            {
                return null;
            }
            return First(className, row => row.ObjectId == objectId);
        }

        /// <summary>
        /// True when the pointer field value stands for the given saved row.
        /// </summary>
        public static bool Same(object pointer, ParseObject row)
        {
            var other = pointer as ParseObject;
            return other != null && row != null
                && (ReferenceEquals(other, row) || (other.ObjectId != null && other.ObjectId == row.ObjectId));
        }

        public static int Int(ParseObject row, string key)
        {
            return ToInt(row[key]);
        }

        public static string Text(ParseObject row, string key)
        {
            object value = row[key];
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static int Int(IDictionary<string, object> parameters, string key, int absent)
        {
            object value;
            if (parameters == null || !parameters.TryGetValue(key, out value) || value == null)
            {
                return absent;
            }
            return ToInt(value);
        }

        public static string Text(IDictionary<string, object> parameters, string key)
        {
            object value;
            if (parameters == null || !parameters.TryGetValue(key, out value) || value == null)
            {
                return null;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static int ToInt(object value)
        {
            return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The signed-in user (ParseUser.CurrentUser, which the sign-in function sets), the caller of
        /// every function but the sign-in itself.
        /// </summary>
        public static ParseUser SessionUser()
        {
            ParseUser user = ParseUser.CurrentUser;
            if (user == null || user.ObjectId == null)
            {
                throw new Refusal("NotLoggedIn");
            }
            return user;
        }

        public static ParseObject PlayerOf(ParseObject user)
        {
            var player = user["player"] as ParseObject;
            if (player == null)
            {
                throw new Refusal("PlayerNotFound");
            }
            return player;
        }

        /// <summary>
        /// Counts a change of the row in its "revision" field and saves it.
        /// </summary>
        public static void SaveChanged(ParseObject row)
        {
            row["revision"] = Int(row, "revision") + 1;
            row.SaveAsync();
        }

        /// <summary>
        /// Takes price gems from the user, refusing with "MoneyNotEnough" when it has fewer; logs the
        /// change. Returns the money left.
        /// </summary>
        public static int TakeMoney(ParseObject user, int price, string reason, string referenceId, string item, int count)
        {
            int before = Int(user, "money");
            if (before < price)
            {
                throw new Refusal("MoneyNotEnough");
            }
            int after = before - price;
            user["money"] = after;
            SaveChanged(user);
            LogMoney(user, reason, referenceId, item, count, price, before, after);
            return after;
        }

        /// <summary>
        /// Gives gems to the user and logs the change. Returns the money after.
        /// </summary>
        public static int GiveMoney(ParseObject user, int amount, string reason, string referenceId, string item)
        {
            int before = Int(user, "money");
            int after = before + amount;
            user["money"] = after;
            SaveChanged(user);
            LogMoney(user, reason, referenceId, item, amount, 0, before, after);
            return after;
        }

        /// <summary>
        /// Changes one of the user's item counts ("itemRevive", "itemTime") and logs it.
        /// </summary>
        public static int ChangeItem(ParseObject user, string field, int change, string reason, string referenceId)
        {
            int before = Int(user, field);
            int after = before + change;
            user[field] = after;
            SaveChanged(user);
            ParseObject log = Create("LogItem");
            log["user"] = user;
            log["player"] = user["player"];
            log["reason"] = reason;
            log["referenceId"] = referenceId;
            log["item"] = field;
            log["count"] = change;
            log["countBefore"] = before;
            log["countAfter"] = after;
            log["price"] = 0;
            log["moneyBefore"] = Int(user, "money");
            log["moneyAfter"] = Int(user, "money");
            log.SaveAsync();
            return after;
        }

        private static void LogMoney(ParseObject user, string reason, string referenceId, string item, int count,
            int price, int before, int after)
        {
            ParseObject log = Create("LogGameMoney");
            log["user"] = user;
            log["player"] = user["player"];
            log["reason"] = reason;
            log["referenceId"] = referenceId;
            log["item"] = item;
            log["count"] = count;
            log["price"] = price;
            log["moneyBefore"] = before;
            log["moneyAfter"] = after;
            log.SaveAsync();
        }
    }
}
