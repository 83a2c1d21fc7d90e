// Replacement of the JsonFx library written for this project (a thin wrapper over Newtonsoft.Json);
// it is not the real JsonFx library.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pathfinding.Serialization.JsonFx
{
    /// <summary>
    /// Reads JSON text. For untyped targets (object, Dictionary&lt;string, object&gt;, object[]) the result is
    /// built from plain values: objects become Dictionary&lt;string, object&gt;, arrays object[], strings string,
    /// integers int (or long when they do not fit), other numbers double, true/false bool and null null.
    /// Any other target type is handed to Newtonsoft.Json.
    /// </summary>
    public static class JsonReader
    {
        public static T Deserialize<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }

            JToken token;
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                // Date-looking strings must stay strings, as they are in the JSON text.
                reader.DateParseHandling = DateParseHandling.None;
                token = JToken.ReadFrom(reader);
            }

            object plain = ToPlain(token);
            if (plain == null)
            {
                return default(T);
            }
            if (plain is T result)
            {
                return result;
            }
            return token.ToObject<T>();
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        dictionary[property.Name] = ToPlain(property.Value);
                    }
                    return dictionary;
                case JTokenType.Array:
                    var array = (JArray)token;
                    var items = new object[array.Count];
                    for (int i = 0; i < items.Length; i++)
                    {
                        items[i] = ToPlain(array[i]);
                    }
                    return items;
                case JTokenType.Integer:
                    object number = ((JValue)token).Value;
                    if (number is long l && l >= int.MinValue && l <= int.MaxValue)
                    {
                        return (int)l;
                    }
                    return number;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    // String, Float (double), Boolean and the rarer value kinds keep their own value.
                    return ((JValue)token).Value;
            }
        }
    }
}

namespace JsonFx.Json
{
    // PlayManager.cs and PopupSetting.cs have `using JsonFx.Json;` but use nothing from it. A namespace
    // only exists when it holds a type, so this empty marker keeps those usings compiling.
    internal static class JsonNamespace
    {
    }
}
