// Stands in for the reception server's shop: prices from StaticDb (money when is_hard_price is 1,
// golds otherwise), the gold exchange, store credits and bundles.
using System;
using System.Collections.Generic;
using System.Linq;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using MMO.Common.Utils;
using StaticData;

namespace Server
{
    public partial class Reception
    {
        /// <summary>The store credit that stands for the starter pack: it gives the winter hat.</summary>
        public const int STARTER_PACK = 777;

        /// <summary>Golds bought with money, by the amounts the coins dialog offers.</summary>
        static readonly Dictionary<int, int> s_goldPrices = new Dictionary<int, int> { { 2500, 250 }, { 7500, 650 }, { 25000, 2000 }, { 75000, 5400 }, { 250000, 16500 } };

        public int starter_bundle;
        public List<int> rotate_bundles = new List<int>();

        /// <summary>Store purchase tokens already credited: each credits once.</summary>
        readonly HashSet<string> m_spentTokens = new HashSet<string>();

        static bool Pay(Account a, int iPrice, int iHard)
        {
            if ((iHard == 1 ? a.money : a.golds) < iPrice)
            {
                return false;
            }
            if (iHard == 1)
            {
                a.money -= iPrice;
            }
            else
            {
                a.golds -= iPrice;
            }
            return true;
        }

        static bool Is(DbValue<int> column, int iId)
        {
            return !column.IsNull && column.Value == iId;
        }

        /// <summary>
        /// One more of the weapon, vehicle or custom item; rows are replaced, never changed, since
        /// answers already sent hold them.
        /// </summary>
        static void AddItem(Account a, int iWeapon, int iVehicle, int iCustom)
        {
            int i = a.items.FindIndex(x => Is(x.weapon_id, iWeapon) || Is(x.vehicle_id, iVehicle) || Is(x.custom_item_id, iCustom));
            var row = new item { count = i < 0 ? 1 : a.items[i].count + 1 };
            if (iWeapon > 0) row.weapon_id = iWeapon;
            if (iVehicle >= 0) row.vehicle_id = iVehicle;
            if (iCustom > 0) row.custom_item_id = iCustom;
            if (i < 0) a.items.Add(row); else a.items[i] = row;
        }

        (EOpRet, object) On(Account a, Cl2Rc_TryBuyWeapon.Request r)
        {
            weapon row = StaticDb.Instance.weapon[r.m_iWeaponId];
            bool bOk = Pay(a, row.price, row.is_hard_price);
            if (bOk) AddItem(a, r.m_iWeaponId, -1, -1);
            return Ret(bOk, State(a, new Cl2Rc_TryBuyWeapon.Response { m_success = bOk }));
        }

        (EOpRet, object) On(Account a, Cl2Rc_TryBuyCustomItem.Request r)
        {
            custom_item row = StaticDb.Instance.custom_item[r.m_iCustomItemId];
            bool bOk = Pay(a, row.price, row.is_hard_price);
            if (bOk) AddItem(a, -1, -1, r.m_iCustomItemId);
            return Ret(bOk, State(a, new Cl2Rc_TryBuyCustomItem.Response { m_success = bOk }));
        }

        /// <summary>
        /// Vehicle id -1: a random enabled vehicle the account lacks.
        /// </summary>
        (EOpRet, object) On(Account a, TryBuyVehicle.Request r)
        {
            int iId = r.m_iVehicleId;
            if (iId == -1)
            {
                var lacking = StaticDb.Instance.vehicle.Values.Where(v => v.enable == 1 && !a.items.Exists(x => Is(x.vehicle_id, v.id))).ToList();
                iId = lacking.Count > 0 ? lacking[new Random().Next(lacking.Count)].id.Value : -1;
            }
            vehicle row = iId >= 0 ? StaticDb.Instance.vehicle[iId] : null;
            bool bOk = row != null && Pay(a, row.price, row.is_hard_price);
            if (bOk) AddItem(a, -1, iId, -1);
            return Ret(bOk, State(a, new TryBuyVehicle.Response { m_bSuccess = bOk, m_iVehicleId = iId }));
        }

        /// <summary>
        /// The starter bundle for the account's first 72 hours; the rotating one changes each day.
        /// A bought bundle is not offered again.
        /// </summary>
        (EOpRet, object) On(Account a, Cl2Rc_GetBundles.Request r)
        {
            var response = new Cl2Rc_GetBundles.Response { m_starter = new BundleInfo(), m_rotate = new BundleInfo() };
            if (!a.bought_bundles.Contains(starter_bundle) && a.created.AddHours(72) > DateTime.Now)
            {
                response.m_starter = new BundleInfo { id = starter_bundle, endtime = a.created.AddHours(72) };
            }
            var rotate = rotate_bundles.Where(id => !a.bought_bundles.Contains(id)).ToList();
            if (rotate.Count > 0)
            {
                response.m_rotate = new BundleInfo { id = rotate[DateTime.Now.DayOfYear % rotate.Count], endtime = DateTime.Now.Date.AddDays(1) };
            }
            return Ret(true, response);
        }

        /// <summary>
        /// A paid bundle (its store purchase token given, and not spent before) credits its money and items.
        /// </summary>
        (EOpRet, object) On(Account a, Cl2Rc_TryBuyBundleMsg.Request r)
        {
            bundles row = StaticDb.Instance.bundles[r.m_iBundleId];
            bool bOk = !string.IsNullOrEmpty(r.m_strPurchaseToken) && m_spentTokens.Add(r.m_strPurchaseToken);
            if (bOk)
            {
                a.money += row.hard_money;
                a.golds += row.soft_money;
                foreach (int iId in new[] { row.customitem_id1, row.customitem_id2, row.customitem_id3 }.Where(id => id > 0)) AddItem(a, -1, -1, iId);
                foreach (int iId in new[] { row.weapon_id1, row.weapon_id2, row.weapon_id3 }.Where(id => id > 0)) AddItem(a, iId, -1, -1);
                foreach (int iId in new[] { row.vehicle_id1, row.vehicle_id2, row.vehicle_id3 }.Where(id => id > 0)) AddItem(a, -1, iId, -1);
                a.bought_bundles.Add(r.m_iBundleId);
            }
            return Ret(bOk, State(a, new Cl2Rc_TryBuyBundleMsg.Response { m_bSuccess = bOk, m_bundleID = r.m_iBundleId }));
        }

        /// <summary>
        /// No token: golds for money at s_goldPrices. A token: a paid store credit of the money its
        /// hash holds for this session, or the winter hat for the starter pack, once a purchase token.
        /// </summary>
        (EOpRet, object) On(Account a, Cl2Sv_BuyGoldsMsg.Request r)
        {
            var response = new Cl2Sv_BuyGoldsMsg.Response();
            if (string.IsNullOrEmpty(r.m_strToken))
            {
                int iPrice;
                response.m_bSuccess = s_goldPrices.TryGetValue(r.m_iGolds, out iPrice) && Pay(a, iPrice, 1);
                if (response.m_bSuccess) a.golds += r.m_iGolds;
                return Ret(response.m_bSuccess, State(a, response));
            }

            int iMoney = Shop.GetMoneyFromHash(a.token, r.m_strToken);
            response.m_bSuccess = iMoney > 0 && !string.IsNullOrEmpty(r.m_strPurchaseToken) && m_spentTokens.Add(r.m_strPurchaseToken);
            if (response.m_bSuccess && iMoney == STARTER_PACK)
            {
                response.m_iVehicleId = (int)Core.LocalStorage.ECustomItemId.WINTER_HAT;
                AddItem(a, -1, -1, response.m_iVehicleId);
            }
            else if (response.m_bSuccess)
            {
                a.money += iMoney;
            }
            return Ret(response.m_bSuccess, State(a, response));
        }
    }
}
