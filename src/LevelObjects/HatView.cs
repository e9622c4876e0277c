using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// A hat a tank can wear; TankView.SetHat puts it on.
    /// </summary>
    public class HatView : MonoBehaviour
    {
    }
}
