/*
 * A weapon a player carries, driven by two pieces of state. Init fills a BaseWeapon from the
 * server's bullet counts, the magazine size from StaticDb and this component's cooldown and reload
 * times, and gives sniper weapons a TargeringModule. Each frame, Update first advances the reload
 * and then, for a sniper, feeds the aiming state. As a result a sniper fires by itself after
 * m_fAimTime while it is the owner's active weapon and ready.
 */
using LevelObjects;
using UnityEngine;

namespace Core.Weapon
{
    /// <summary>
    /// A weapon a player carries.
    /// </summary>
    public class WeaponController : MonoBehaviour
    {
        public Sprite m_icon;
        public EWeaponType m_weaponType;
        /// <summary>
        /// Cooldown and reload time are copied into BaseWeapon at Init, so later changes here do
        /// not reach it; m_fAimTime is read every frame.
        /// </summary>
        public float m_fCooldown = 0.5f;
        public float m_fReloadTime = 2f;
        public float m_fAimTime = 1f;

        public WeaponSlot Slot { get; private set; }
        public int InstanceId { get; private set; }
        public BaseWeapon BaseWeapon { get; private set; }
        /// <summary>
        /// Only a sniper weapon aims; null for the others.
        /// </summary>
        public TargeringModule TargeringModule { get; private set; }
        public bool IsEnable { get; set; }
        public Player Owner { get; private set; }

        public int Id { get { return BaseWeapon.Id; } }
        public EWeaponType WeaponType { get { return m_weaponType; } }

        public void Init(Player owner, ESlotType eSlot, int iInstanceId, int iId, int iBullets, int iStorage)
        {
            Owner = owner;
            Slot = new WeaponSlot(eSlot);
            InstanceId = iInstanceId;
            IsEnable = true;
            BaseWeapon = new BaseWeapon();
            BaseWeapon.Id = iId;
            BaseWeapon.CurrBulletsCount = iBullets;
            BaseWeapon.StorageBulletsCount = iStorage;
            BaseWeapon.MagazineSize = StaticDb.Instance.weapon[iId].bullets_count;
            BaseWeapon.Cooldown = m_fCooldown;
            BaseWeapon.ReloadTime = m_fReloadTime;
            if (m_weaponType == EWeaponType.Sniper)
                TargeringModule = new TargeringModule();
        }

        /// <summary>
        /// Whether the weapon is enabled; a shot also waits until the weapon is ready.
        /// </summary>
        public bool IsCanFire()
        {
            return IsEnable;
        }

        public void OneShoot()
        {
            // A call while the weapon is reloading, in cooldown or empty does nothing.
            if (IsCanFire() && BaseWeapon.IsReady)
                BaseWeapon.Shoot();
        }

        void Update()
        {
            // Nothing runs before Init.
            if (BaseWeapon == null) return;
            // The reload step comes first, so a magazine refilled this frame already counts as
            // ready for aiming.
            BaseWeapon.Update();
            if (TargeringModule != null)
                TargeringModule.Update(this, Owner.ActiveWeapon == this && IsCanFire() && BaseWeapon.IsReady);
        }
    }
}
