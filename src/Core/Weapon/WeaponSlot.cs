namespace Core.Weapon
{
    /// <summary>
    /// The slots a unit carries its weapons in.
    /// </summary>
    public enum ESlotType
    {
        PRIMARY = 0,
        PISTOL = 1,
        ITEM = 2,
        GRENADE = 3,
    }

    /// <summary>
    /// Weapon slot type as StaticDb's weapon column weapon_slot_type_id holds it.
    /// </summary>
    public enum EWeaponSlotType
    {
        PRIMARY = 1,
        PISTOL = 2,
        GRENADE = 3,
        ITEM = 4,
    }

    /// <summary>
    /// One of a player's slots; a weapon in it is of the slot's weapon slot type.
    /// </summary>
    public class WeaponSlot
    {
        public ESlotType Type { get; private set; }

        public WeaponSlot(ESlotType eType)
        {
            Type = eType;
        }

        /// <summary>
        /// The weapon slot type a weapon must have to go into a slot of this type.
        /// </summary>
        public static EWeaponSlotType GetWeaponSlotType(ESlotType eType)
        {
            switch (eType)
            {
                case ESlotType.PISTOL:
                    return EWeaponSlotType.PISTOL;
                case ESlotType.ITEM:
                    return EWeaponSlotType.ITEM;
                case ESlotType.GRENADE:
                    return EWeaponSlotType.GRENADE;
            }
            return EWeaponSlotType.PRIMARY;
        }
    }
}
