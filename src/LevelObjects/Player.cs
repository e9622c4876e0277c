using System.Collections.Generic;
using Core.Weapon;
using MMO.Client.Unity;
using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// Игрок на карте: его оружие по слотам, оружие в руках и камера, которая следует за ним.
    /// </summary>
    public class Player : MonoBehaviour
    {
        public Camera3d m_camera3d;

        public Item Item { get; set; }
        public List<WeaponController> Weapons { get; private set; }
        public WeaponController ActiveWeapon { get; private set; }

        public Camera3d Camera3d { get { return m_camera3d; } }

        void Awake()
        {
            Weapons = new List<WeaponController>();
        }

        public void SetActiveWeapon(WeaponController weapon)
        {
            ActiveWeapon = weapon;
        }

        /// <summary>
        /// Puts the weapon of that StaticDb id, made from the Factory's prefab, into the slot.
        /// </summary>
        public WeaponController AddWeapon(ESlotType eSlot, int iInstanceId, int iId, int iBullets, int iStorage)
        {
            WeaponController weapon = Instantiate(Factory.Instance.m_weapons[iId], transform);
            weapon.Init(this, eSlot, iInstanceId, iId, iBullets, iStorage);
            Weapons.Add(weapon);
            if (ActiveWeapon == null && eSlot != ESlotType.ITEM && eSlot != ESlotType.GRENADE)
                ActiveWeapon = weapon;
            return weapon;
        }

        public void RemoveWeapon(int iInstanceId)
        {
            WeaponController weapon = Weapons.Find(w => w.InstanceId == iInstanceId);
            if (weapon == null) return;
            Weapons.Remove(weapon);
            if (ActiveWeapon == weapon)
                ActiveWeapon = Weapons.Find(w => w.Slot.Type != ESlotType.ITEM && w.Slot.Type != ESlotType.GRENADE);
            Destroy(weapon.gameObject);
        }
    }

    /// <summary>
    /// The player's camera rig: a child of the player, so the camera follows it.
    /// </summary>
    public class Camera3d : MonoBehaviour
    {
        public Camera m_camera;

        public Camera Camera { get { return m_camera; } }
    }
}
