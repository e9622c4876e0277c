using UnityEngine;

namespace MMO.Client.Unity.World.Rules
{
    /// <summary>
    /// The rules of the match being played. Objects spawned during the match live under it.
    /// </summary>
    public class GameRules : MonoBehaviour
    {
    }
}
