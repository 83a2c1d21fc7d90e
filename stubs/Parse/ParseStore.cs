// Replacement of the Parse client SDK written for this project (in-process, in-memory); it is not the
// real Parse library.
using System;
using System.Collections.Generic;
using System.Text;

namespace Parse
{
    /// <summary>
    /// The one in-process store that stands in for the Parse server: saved objects by class name and
    /// ObjectId. The saved instances themselves are kept (no copies), so an object read from the store
    /// and changed is seen changed by later reads even before it is saved again. Thread-safe.
    /// </summary>
    public static class ParseStore
    {
        private const string IdCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        private const int IdLength = 10;

        private static readonly object storeLock = new object();
        private static readonly Dictionary<string, Dictionary<string, ParseObject>> classes =
            new Dictionary<string, Dictionary<string, ParseObject>>();

        /// <summary>
        /// A snapshot of the saved objects of one class, in no particular order.
        /// </summary>
        public static IEnumerable<ParseObject> All(string className)
        {
            lock (storeLock)
            {
                Dictionary<string, ParseObject> table;
                if (className == null || !classes.TryGetValue(className, out table))
                {
                    return new List<ParseObject>();
                }
                return new List<ParseObject>(table.Values);
            }
        }

        /// <summary>
        /// Forgets every saved object.
        /// </summary>
        public static void Clear()
        {
            lock (storeLock)
            {
                classes.Clear();
            }
        }

        internal static ParseObject Find(string className, string objectId)
        {
            if (className == null || objectId == null)
            {
                return null;
            }
            lock (storeLock)
            {
                Dictionary<string, ParseObject> table;
                ParseObject found;
                if (classes.TryGetValue(className, out table) && table.TryGetValue(objectId, out found))
                {
                    return found;
                }
                return null;
            }
        }

        /// <summary>
        /// Gives the object an ObjectId and CreatedAt on its first save, UpdatedAt on every save, and
        /// keeps it in the store.
        /// </summary>
        internal static void Save(ParseObject obj)
        {
            lock (storeLock)
            {
                Dictionary<string, ParseObject> table;
                if (!classes.TryGetValue(obj.ClassName, out table))
                {
                    table = new Dictionary<string, ParseObject>();
                    classes.Add(obj.ClassName, table);
                }

                DateTime now = DateTime.UtcNow;
                if (obj.ObjectId == null)
                {
                    string id;
                    do
                    {
                        id = NewObjectId();
                    }
                    while (table.ContainsKey(id));
                    obj.ObjectId = id;
                    obj.CreatedAt = now;
                }
                obj.UpdatedAt = now;
                table[obj.ObjectId] = obj;
            }
        }

        private static string NewObjectId()
        {
            var builder = new StringBuilder(IdLength);
            for (int i = 0; i < IdLength; i++)
            {
                builder.Append(IdCharacters[System.Random.Shared.Next(IdCharacters.Length)]);
            }
            return builder.ToString();
        }
    }
}
