using UnityEngine;

namespace MMO.Client.Unity.World
{
    /// <summary>
    /// An object in the world the player can use (a crate, a door...). InteractorId is its kind,
    /// InstanceId the one the server knows it by.
    /// </summary>
    public class InteractorView : MonoBehaviour
    {
        public int InstanceId { get; set; }
        public int InteractorId { get; set; }
    }
}
