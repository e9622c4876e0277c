using System;
using UnityEngine;

namespace Core.Weapon
{
    public enum EWeaponType
    {
        Gun,
        Sniper,
        RocketLauncher,
    }

    public enum EWeaponState
    {
        Ready,
        Reloading,
    }

    /// <summary>
    /// A shot takes one bullet from the magazine and starts the cooldown; an empty magazine is
    /// refilled from the storage once the reload time has passed.
    /// </summary>
    public class BaseWeapon
    {
        public int Id { get; set; }
        public int CurrBulletsCount { get; set; }
        public int StorageBulletsCount { get; set; }
        public int MagazineSize { get; set; }
        public float Cooldown { get; set; }
        public float ReloadTime { get; set; }
        public EWeaponState State { get; private set; }

        float m_fShotTime = float.MinValue;
        float m_fReloadStartTime;

        /// <summary>
        /// 0 right after a shot, 1 once the cooldown has passed.
        /// </summary>
        public float CooldownProgress
        {
            get { return Cooldown <= 0 ? 1 : Mathf.Clamp01((Time.time - m_fShotTime) / Cooldown); }
        }

        /// <summary>
        /// 0 when the reload starts, 1 when the magazine is full again.
        /// </summary>
        public float ReloadProgress
        {
            get
            {
                if (State != EWeaponState.Reloading || ReloadTime <= 0) return 1;
                return Mathf.Clamp01((Time.time - m_fReloadStartTime) / ReloadTime);
            }
        }

        public bool IsReady
        {
            get { return State == EWeaponState.Ready && CurrBulletsCount > 0 && CooldownProgress >= 1; }
        }

        public void Shoot()
        {
            CurrBulletsCount--;
            m_fShotTime = Time.time;
        }

        public void Update()
        {
            if (State == EWeaponState.Reloading)
            {
                if (ReloadProgress < 1) return;
                int iCount = Math.Min(MagazineSize, StorageBulletsCount);
                CurrBulletsCount += iCount;
                StorageBulletsCount -= iCount;
                State = EWeaponState.Ready;
            }
            else if (CurrBulletsCount <= 0 && StorageBulletsCount > 0)
            {
                State = EWeaponState.Reloading;
                m_fReloadStartTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Прицеливание снайперки: пока оружие в руках и может стрелять, прогресс растёт за m_fAimTime,
    /// на 1 происходит выстрел и прицеливание начинается заново.
    /// </summary>
    public class TargeringModule
    {
        float m_fProgress = 0;

        public float GetProgress()
        {
            return m_fProgress;
        }

        public void Update(WeaponController weapon, bool bAiming)
        {
            if (!bAiming)
            {
                m_fProgress = 0;
                return;
            }
            m_fProgress = Mathf.Clamp01(m_fProgress + Time.deltaTime / weapon.m_fAimTime);
            if (m_fProgress >= 1)
            {
                weapon.OneShoot();
                m_fProgress = 0;
            }
        }
    }
}
