using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// A weapon in one of the player's slots (ESlotType): instance, StaticDb weapon id and bullets.
    /// </summary>
    public class WeaponInfo
    {
        public int m_iInstanceId;
        public int m_iWeaponId;
        public int m_iSlot;
        public int m_iBullets;
        public int m_iStorage;
    }

    /// <summary>
    /// Pushed when a property of the match's rules changes (MMO.Common.World.Rules.Domination names).
    /// </summary>
    public class Sv2Cl_RulesPropertyChanged
    {
        public string m_strName;
        public object m_value;
    }

    /// <summary>
    /// Pushed when a weapon left the player's slots.
    /// </summary>
    public class Sv2Cl_WeaponRemoved
    {
        public int m_iInstanceId;
    }

    /// <summary>
    /// The player's result, pushed when the match ends.
    /// </summary>
    public class PlayerGameResult
    {
        public int m_place;
        public int m_kills;
        public int m_addGolds;
        public int m_addMoney;
        public int m_addXp;
    }
}
