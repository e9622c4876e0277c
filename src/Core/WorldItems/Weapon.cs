using UnityEngine;

namespace Core.WorldItems
{
    /// <summary>
    /// A weapon lying in the level for a player to pick up.
    /// </summary>
    public class Weapon : MonoBehaviour
    {
    }
}
