using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localized texts. The string table (Resources/StringTable) holds for each key one text per
/// EnumLanguage index; a language without a text falls back to English, and an unknown key comes
/// back as the key itself, so callers never get null.
/// </summary>
public class DataManager : Singleton<DataManager>
{
    private Dictionary<string, System.Array> table_;

    /// <summary>
    /// Cleared on every scene change.
    /// </summary>
    public string KVHistory { get; set; }

    public string GetVaule(string key)
    {
        if (table_ == null)
        {
            TextAsset asset = Resources.Load<TextAsset>("StringTable");
            table_ = asset != null ? JsonManager.JsonDeserialize(asset.text) : new Dictionary<string, System.Array>();
        }

        System.Array texts;
        if (key == null || !table_.TryGetValue(key, out texts) || texts.Length == 0)
            return key ?? string.Empty;

        int language = (int)Singleton<GameManager>.instance.Language;
        string text = language < texts.Length ? texts.GetValue(language) as string : null;
        if (string.IsNullOrEmpty(text))
            text = texts.GetValue((int)EnumClass.EnumLanguage.english) as string;
        return text ?? key;
    }
}
