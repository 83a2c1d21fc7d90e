using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

/// <summary>
/// JSON through JsonFx; enum values are written and read by name.
/// </summary>
public static class JsonManager
{
    public static T JsonDeserialize<T>(string json)
    {
        return JsonReader.Deserialize<T>(json);
    }

    /// <summary>
    /// An object of arrays, e.g. {"key": ["a", "b"]}.
    /// </summary>
    public static Dictionary<string, System.Array> JsonDeserialize(string json)
    {
        Dictionary<string, System.Array> result = new Dictionary<string, System.Array>();
        foreach (KeyValuePair<string, object> pair in JsonReader.Deserialize<Dictionary<string, object>>(json))
            result.Add(pair.Key, pair.Value as System.Array);
        return result;
    }

    public static string JsonSerialize(object value)
    {
        return JsonWriter.Serialize(value);
    }
}
