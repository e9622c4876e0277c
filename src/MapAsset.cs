/*
 * Holds the prefab lists used to build a map: terrain, wall, canyon and decoration Transforms.
 * GetByName searches these arrays in that order and returns the first prefab whose name matches.
 * If two lists share a name, the earlier list wins. When nothing matches it logs an error and
 * returns null.
 */
using UnityEngine;
using World;


public class MapAsset : MonoBehaviour
{

    public Transform[] m_terrain;       // terrain - for axis Y = 0 

    public Transform[] m_wall;          // wall
    public Transform[] m_canyon;        // canyon
    public Transform[] m_env;           // another entity/decoration of game world

    void Start()
    {
    }

    public Transform GetByName(string strName)
    {
        foreach (var t in m_terrain)
        {
            if (t.name == strName)
                return t;
        }

        foreach (var t in m_wall)
        {
            if (t.name == strName)
                return t;
        }

        foreach (var t in m_canyon)
        {
            if (t.name == strName)
                return t;
        }

        foreach (var t in m_env)
        {
            if (t.name == strName)
                return t;
        }
        Debug.LogError("Cant find prefab by name <" + strName + ">");

        return null;
    }
}
