using UnityEngine;

namespace Core.Weapon
{
    /// <summary>
    /// A weapon a player carries.
    /// </summary>
    public class WeaponController : MonoBehaviour
    {
        public Sprite m_icon;
    }
}
