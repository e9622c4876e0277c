using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The game's static tables, read once from Resources/StaticDb. Each table maps a row id to its
/// row; vehicle ids run from 0 with no gaps, the garage relies on it.
/// </summary>
public class StaticDb
{
    private static StaticDb s_instance = null;

    public Dictionary<long, StaticData.bundles> bundles;
    public Dictionary<long, StaticData.custom_item> custom_item;
    public Dictionary<long, StaticData.weapon> weapon;
    public Dictionary<long, StaticData.vehicle> vehicle;

    public static StaticDb Instance
    {
        get
        {
            if (s_instance == null)
            {
                TextAsset asset = Resources.Load<TextAsset>("StaticDb");
                s_instance = JsonSerializer.Deserialize<StaticDb>(asset.text, new JsonSerializerOptions { IncludeFields = true });
            }
            return s_instance;
        }
    }
}
