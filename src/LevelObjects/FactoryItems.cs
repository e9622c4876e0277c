using System;
using UnityEngine;

namespace LevelObjects
{
    // Entries of the Factory asset.

    /// <summary>
    /// An object the Factory makes by name.
    /// </summary>
    [Serializable]
    public class ObjectInfo
    {
        public string m_strName;
        public Transform m_prefab;
    }

    /// <summary>
    /// The picture of a custom item (hat or parachute) by its StaticDb id.
    /// </summary>
    [Serializable]
    public class CustomItem
    {
        public int id;
        public Sprite sprite;
    }

    /// <summary>
    /// The picture of a bundle by its StaticDb id.
    /// </summary>
    [Serializable]
    public class Bundle
    {
        public int id;
        public Sprite sprite;
    }

    /// <summary>
    /// The picture of a vehicle by its StaticDb id.
    /// </summary>
    [Serializable]
    public class Vehicle
    {
        public int id;
        public Sprite sprite;
    }
}
