// Replacement of the JsonFx library written for this project (a thin wrapper over Newtonsoft.Json);
// it is not the real JsonFx library.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pathfinding.Serialization.JsonFx
{
    /// <summary>
    /// Writes JSON text; enum values are written by name, as JsonReader reads them back.
    /// </summary>
    public static class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, new StringEnumConverter());
        }
    }
}
