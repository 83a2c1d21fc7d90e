// Replacement of the Parse client SDK written for this project (in-process, in-memory); it is not the
// real Parse library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;

namespace Parse
{
    /// <summary>
    /// An object of a Parse class: a class name, an ObjectId and dates given by the store on save, and a
    /// bag of named fields. Pointers to other objects are stored as the objects themselves.
    /// </summary>
    public class ParseObject
    {
        private static readonly object registryLock = new object();
        private static readonly Dictionary<string, Type> subclasses = new Dictionary<string, Type>();

        private readonly object fieldsLock = new object();
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        /// <summary>
        /// The class name comes from [ParseClassName] on the runtime type (or the type's own name).
        /// </summary>
        public ParseObject()
        {
            ClassName = ClassNameOf(GetType());
        }

        public ParseObject(string className)
        {
            if (string.IsNullOrEmpty(className))
            {
                throw new ArgumentException("A class name is required.", "className");
            }
            ClassName = className;
        }

        public string ClassName { get; private set; }

        /// <summary>
        /// Null until the first save.
        /// </summary>
        public string ObjectId { get; internal set; }

        public DateTime? CreatedAt { get; internal set; }

        public DateTime? UpdatedAt { get; internal set; }

        /// <summary>
        /// The stored value, or null when the key is absent.
        /// </summary>
        public object this[string key]
        {
            get
            {
                lock (fieldsLock)
                {
                    object value;
                    return fields.TryGetValue(key, out value) ? value : null;
                }
            }
            set
            {
                lock (fieldsLock)
                {
                    fields[key] = value;
                }
            }
        }

        public bool ContainsKey(string key)
        {
            lock (fieldsLock)
            {
                return fields.ContainsKey(key);
            }
        }

        /// <summary>
        /// The stored value converted to T; throws KeyNotFoundException when the key is absent.
        /// </summary>
        public T Get<T>(string key)
        {
            object value;
            lock (fieldsLock)
            {
                if (!fields.TryGetValue(key, out value))
                {
                    throw new KeyNotFoundException("The " + ClassName + " object has no field \"" + key + "\".");
                }
            }
            return ConvertValue<T>(value);
        }

        /// <summary>
        /// The stored value converted to T, or default(T) when the key is absent.
        /// </summary>
        protected T GetProperty<T>(string key)
        {
            return GetProperty<T>(default(T), key);
        }

        /// <summary>
        /// The stored value converted to T, or defaultValue when the key is absent.
        /// </summary>
        protected T GetProperty<T>(T defaultValue, string key)
        {
            object value;
            lock (fieldsLock)
            {
                if (!fields.TryGetValue(key, out value))
                {
                    return defaultValue;
                }
            }
            return ConvertValue<T>(value);
        }

        protected void SetProperty<T>(T value, string key)
        {
            this[key] = value;
        }

        /// <summary>
        /// Puts the object in the in-process store; the first save gives it an ObjectId and CreatedAt,
        /// every save sets UpdatedAt. Done at once; the returned task is already complete.
        /// </summary>
        public Task SaveAsync()
        {
            ParseStore.Save(this);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Refreshes the fields from the stored object with the same ObjectId (if it is another
        /// instance). Faults when this object was never saved.
        /// </summary>
        public Task<ParseObject> FetchAsync()
        {
            if (ObjectId == null)
            {
                return Task.FromException<ParseObject>(
                    new ParseException("Cannot fetch a " + ClassName + " object that was never saved."));
            }
            ParseObject stored = ParseStore.Find(ClassName, ObjectId);
            if (stored != null && !ReferenceEquals(stored, this))
            {
                CopyFrom(stored);
            }
            return Task.FromResult(this);
        }

        /// <summary>
        /// Registers T as the type used for objects of its [ParseClassName] class.
        /// </summary>
        public static void RegisterSubclass<T>() where T : ParseObject, new()
        {
            var attribute = typeof(T).GetCustomAttribute<ParseClassNameAttribute>(true);
            if (attribute == null)
            {
                throw new ArgumentException(typeof(T).FullName + " has no [ParseClassName] attribute.");
            }
            lock (registryLock)
            {
                subclasses[attribute.ClassName] = typeof(T);
            }
        }

        public static T Create<T>() where T : ParseObject, new()
        {
            var obj = new T();
            obj.ClassName = ClassNameOf(typeof(T));
            return obj;
        }

        /// <summary>
        /// A new object of the class: an instance of the registered subclass, or a plain ParseObject.
        /// </summary>
        public static ParseObject Create(string className)
        {
            Type type;
            lock (registryLock)
            {
                subclasses.TryGetValue(className, out type);
            }
            if (type == null)
            {
                return new ParseObject(className);
            }
            var obj = (ParseObject)Activator.CreateInstance(type);
            obj.ClassName = className;
            return obj;
        }

        internal static string ClassNameOf(Type type)
        {
            var attribute = type.GetCustomAttribute<ParseClassNameAttribute>(true);
            return attribute != null ? attribute.ClassName : type.Name;
        }

        internal static T ConvertValue<T>(object value)
        {
            object converted = ConvertValue(value, typeof(T));
            return converted == null ? default(T) : (T)converted;
        }

        /// <summary>
        /// Converts a stored value to the asked type: numbers between numeric types (long to int, double
        /// to float, ...), enums from numbers or names, other IConvertible values by Convert.ChangeType,
        /// a pointer to another ParseObject type by copying, and dictionaries to Dictionary.
        /// </summary>
        internal static object ConvertValue(object value, Type target)
        {
            if (value == null || target.IsInstanceOfType(value))
            {
                return value;
            }
            Type plain = Nullable.GetUnderlyingType(target) ?? target;
            if (plain.IsInstanceOfType(value))
            {
                return value;
            }
            if (plain.IsEnum)
            {
                var name = value as string;
                if (name != null)
                {
                    return Enum.Parse(plain, name);
                }
                object number = Convert.ChangeType(value, Enum.GetUnderlyingType(plain), CultureInfo.InvariantCulture);
                return Enum.ToObject(plain, number);
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(plain))
            {
                return Convert.ChangeType(value, plain, CultureInfo.InvariantCulture);
            }
            var pointer = value as ParseObject;
            if (pointer != null && typeof(ParseObject).IsAssignableFrom(plain))
            {
                return pointer.As(plain);
            }
            var dictionary = value as IDictionary<string, object>;
            if (dictionary != null && plain.IsAssignableFrom(typeof(Dictionary<string, object>)))
            {
                return new Dictionary<string, object>(dictionary);
            }
            throw new InvalidCastException(
                "Cannot convert a value of type " + value.GetType().FullName + " to " + target.FullName + ".");
        }

        /// <summary>
        /// This object as an instance of another ParseObject type: the stored instance when it has that
        /// type, else a new instance carrying a copy of this object's id, dates and fields.
        /// </summary>
        internal ParseObject As(Type type)
        {
            ParseObject stored = ParseStore.Find(ClassName, ObjectId);
            if (stored != null && type.IsInstanceOfType(stored))
            {
                return stored;
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
            {
                throw new InvalidCastException("Cannot make a " + type.FullName + " from a " + ClassName + " object.");
            }
            var copy = (ParseObject)Activator.CreateInstance(type);
            copy.ClassName = ClassName;
            copy.CopyFrom(this);
            return copy;
        }

        private void CopyFrom(ParseObject source)
        {
            Dictionary<string, object> snapshot;
            lock (source.fieldsLock)
            {
                snapshot = new Dictionary<string, object>(source.fields);
            }
            lock (fieldsLock)
            {
                fields.Clear();
                foreach (KeyValuePair<string, object> pair in snapshot)
                {
                    fields[pair.Key] = pair.Value;
                }
            }
            ObjectId = source.ObjectId;
            CreatedAt = source.CreatedAt;
            UpdatedAt = source.UpdatedAt;
        }
    }
}
