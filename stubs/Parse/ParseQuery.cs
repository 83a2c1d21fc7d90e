// Replacement of the Parse client SDK written for this project (in-process, in-memory); it is not the
// real Parse library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    /// <summary>
    /// A query over the stored objects of T's class. Immutable: every builder call returns a new query.
    /// </summary>
    public class ParseQuery<T> where T : ParseObject
    {
        private readonly string className;
        private readonly List<Func<ParseObject, bool>> conditions;
        private readonly string orderKey;
        private readonly int limit;

        public ParseQuery()
            : this(ParseObject.ClassNameOf(typeof(T)), new List<Func<ParseObject, bool>>(), null, -1)
        {
        }

        private ParseQuery(string className, List<Func<ParseObject, bool>> conditions, string orderKey, int limit)
        {
            this.className = className;
            this.conditions = conditions;
            this.orderKey = orderKey;
            this.limit = limit;
        }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            return With(obj => ValuesEqual(obj[key], value));
        }

        public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
        {
            var candidates = new List<object>();
            foreach (TIn value in values)
            {
                candidates.Add(value);
            }
            return With(obj =>
            {
                object stored = obj[key];
                return candidates.Any(candidate => ValuesEqual(stored, candidate));
            });
        }

        /// <summary>
        /// No-op: pointers are stored as the objects themselves, so they always come back complete.
        /// </summary>
        public ParseQuery<T> Include(string key)
        {
            return this;
        }

        /// <summary>
        /// Orders by the key, largest first (numbers by value; objects missing the key come last).
        /// Replaces any earlier ordering.
        /// </summary>
        public ParseQuery<T> OrderByDescending(string key)
        {
            return new ParseQuery<T>(className, conditions, key, limit);
        }

        public ParseQuery<T> Limit(int count)
        {
            return new ParseQuery<T>(className, conditions, orderKey, count);
        }

        /// <summary>
        /// Runs the query against the store at once; the returned task is already complete.
        /// </summary>
        public Task<IEnumerable<T>> FindAsync()
        {
            IEnumerable<ParseObject> found = ParseStore.All(className)
                .Where(obj => conditions.All(condition => condition(obj)));
            if (orderKey != null)
            {
                found = found.OrderByDescending(obj => obj[orderKey], Comparer<object>.Create(CompareValues));
            }
            if (limit >= 0)
            {
                found = found.Take(limit);
            }
            var results = found.Select(obj => ParseObject.ConvertValue<T>(obj)).ToList();
            return Task.FromResult<IEnumerable<T>>(results);
        }

        private ParseQuery<T> With(Func<ParseObject, bool> condition)
        {
            var more = new List<Func<ParseObject, bool>>(conditions);
            more.Add(condition);
            return new ParseQuery<T>(className, more, orderKey, limit);
        }

        private static bool IsNumber(object value)
        {
            return value is sbyte || value is byte || value is short || value is ushort || value is int
                || value is uint || value is long || value is ulong || value is float || value is double
                || value is decimal || value is Enum;
        }

        private static bool IsIntegral(object value)
        {
            return !(value is float || value is double || value is decimal);
        }

        private static bool ValuesEqual(object stored, object wanted)
        {
            if (stored == null || wanted == null)
            {
                return stored == null && wanted == null;
            }
            var storedObject = stored as ParseObject;
            var wantedObject = wanted as ParseObject;
            if (storedObject != null || wantedObject != null)
            {
                if (storedObject == null || wantedObject == null)
                {
                    return false;
                }
                return ReferenceEquals(storedObject, wantedObject)
                    || (storedObject.ObjectId != null
                        && storedObject.ObjectId == wantedObject.ObjectId
                        && storedObject.ClassName == wantedObject.ClassName);
            }
            if (IsNumber(stored) && IsNumber(wanted))
            {
                return CompareNumbers(stored, wanted) == 0;
            }
            return stored.Equals(wanted);
        }

        private static int CompareNumbers(object a, object b)
        {
            if (IsIntegral(a) && IsIntegral(b) && !(a is ulong) && !(b is ulong))
            {
                return Convert.ToInt64(a).CompareTo(Convert.ToInt64(b));
            }
            return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
        }

        /// <summary>
        /// Orders values for OrderByDescending: null lowest, numbers by value, others by their own
        /// comparison (strings ordinally).
        /// </summary>
        private static int CompareValues(object a, object b)
        {
            if (a == null || b == null)
            {
                return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            }
            if (IsNumber(a) && IsNumber(b))
            {
                return CompareNumbers(a, b);
            }
            if (a is string && b is string)
            {
                return string.CompareOrdinal((string)a, (string)b);
            }
            return Comparer<object>.Default.Compare(a, b);
        }
    }
}
