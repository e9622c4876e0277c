namespace StaticData
{
    // Rows of StaticDb's tables; field names are the table's column names.

    public class vehicle
    {
        public DbValue<int> id;
        public DbValue<string> name;
        public DbValue<int> enable;
        public DbValue<int> can_buy;
        public DbValue<int> price;
        public DbValue<int> is_hard_price;
    }

    public class weapon
    {
        public DbValue<int> id;
        public DbValue<string> name;
        public DbValue<int> price;
        public DbValue<int> is_hard_price;
        public DbValue<int> bullets_count;
        public DbValue<int> weapon_slot_type_id;
    }

    /// <summary>
    /// Hats have type above 0, parachutes 0 or below.
    /// </summary>
    public class custom_item
    {
        public DbValue<int> id;
        public DbValue<string> name;
        public DbValue<int> price;
        public DbValue<int> is_hard_price;
        public DbValue<int> can_buy;
        public DbValue<int> type;
    }

    /// <summary>
    /// A pack sold in the store under store_id. An id of 0 marks an empty slot.
    /// </summary>
    public class bundles
    {
        public DbValue<int> id;
        public DbValue<string> name;
        public DbValue<string> store_id;
        public DbValue<int> hard_money;
        public DbValue<int> soft_money;
        public DbValue<int> customitem_id1;
        public DbValue<int> customitem_id2;
        public DbValue<int> customitem_id3;
        public DbValue<int> weapon_id1;
        public DbValue<int> weapon_id2;
        public DbValue<int> weapon_id3;
        public DbValue<int> vehicle_id1;
        public DbValue<int> vehicle_id2;
        public DbValue<int> vehicle_id3;
    }

    /// <summary>
    /// An item the account owns: one of weapon_id, vehicle_id and custom_item_id is set, the
    /// others are null.
    /// </summary>
    public class item
    {
        public DbValue<int> weapon_id;
        public DbValue<int> vehicle_id;
        public DbValue<int> custom_item_id;
        public DbValue<int> count;
    }
}
