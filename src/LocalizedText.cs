using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Languages as ButtonSelectLanguage numbers them.
/// </summary>
public enum ELanguage
{
    Russian = 1,
    English = 2,
    Polish = 3,
}

/// <summary>
/// The language texts show in, kept in PlayerPrefs "language", and its string table, which is
/// read from Resources/Localization/&lt;language&gt; on first use.
/// </summary>
public static class LocalizedText
{
    static Dictionary<ELanguage, Dictionary<string, string>> s_tables = new Dictionary<ELanguage, Dictionary<string, string>>();

    public static ELanguage Language
    {
        get
        {
            return (ELanguage)PlayerPrefs.GetInt("language", (int)ELanguage.English);
        }
    }

    public static void SelectLanguage(ELanguage eLanguage)
    {
        PlayerPrefs.SetInt("language", (int)eLanguage);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The string under this key in the current language's table, or the key itself when the table
    /// has no such key (a player's name, say).
    /// </summary>
    public static string Translate(string strKey)
    {
        Dictionary<string, string> table;
        if (!s_tables.TryGetValue(Language, out table))
        {
            TextAsset asset = Resources.Load<TextAsset>("Localization/" + Language);
            table = JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
            s_tables[Language] = table;
        }

        string str;
        if (table.TryGetValue(strKey, out str))
        {
            return str;
        }
        return strKey;
    }
}
