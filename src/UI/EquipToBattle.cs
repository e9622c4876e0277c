/*
 * Runs a pre-battle shop for four consumable weapons (IDs 34, 33, 32 and 52, used by the helmet,
 * armor, heal and mine buttons). It keeps their icons, counters and prices in step with the
 * player's inventory and sends purchase requests. Ownership is not stored on its own: UpdateItems,
 * run every frame from Update, hides an item's price transform when the inventory holds a positive
 * count. The buy handlers and UpdateMessage then read that price visibility back as the owned
 * flag. Each buy handler checks funds, sets a per-item lock and sends the request; its result
 * callback clears the lock, refreshes the message and reports successful purchases to analytics.
 */
using UnityEngine;
using MMO.Client.Unity.Operations;
using UI;
using Utils;
using Utils.Analytics;
using MMO.Common;
using StaticData;

namespace UI
{
    public class EquipToBattle : MonoBehaviour
    {
        /// <summary>
        /// Screen that owns this panel; it is used here only to open the dialog for buying currency
        /// when funds are short.
        /// </summary>
        public SelectCharacterScreen m_root;

        public UnityEngine.UI.Image m_iconHelmet;
        public UnityEngine.UI.Image m_iconArmor;
        public UnityEngine.UI.Image m_iconHeal;
        public UnityEngine.UI.Image m_iconMine;

        /// <summary>
        /// Each price transform doubles as ownership state: active means the item is not held and
        /// can be bought, inactive means the inventory has a positive count of it.
        /// </summary>
        public Transform m_priceHelmet;
        public Transform m_priceArmor;
        public Transform m_priceHeal;
        public Transform m_priceMine;

        public UnityEngine.UI.Text m_message;

        public UnityEngine.UI.Text m_countHeal;
        public UnityEngine.UI.Text m_countArmor;
        public UnityEngine.UI.Text m_countHelmet;

        /// <summary>
        /// Per-item guards that are set when a purchase request is sent and cleared in the matching
        /// result callback. Repeated taps therefore cannot send a second request for the same item
        /// while one is pending.
        /// </summary>
        private bool m_lockHelmetBuy = false;
        private bool m_lockArmorBuy = false;
        private bool m_lockHealBuy = false;
        private bool m_lockMineBuy = false;


        // Use this for initialization
        void Start()
        {
            // Hides the whole panel when remote settings flag review mode for this exact app
            // version, or when EquipEnable is false. UpdateMessage still runs afterwards in both
            // cases.
            if (UnityEngine.RemoteSettings.GetBool("AppleReviewMode_v" + Application.version))
            {
                this.gameObject.SetActive(false);
            }

            if (!UnityEngine.RemoteSettings.GetBool("EquipEnable"))
            {
                this.gameObject.SetActive(false);
            }

            UpdateMessage();
        }

        void UpdateMessage()
        {
            // Refreshes item visibility first, so the owned count below reflects the current
            // inventory rather than whatever the last Update left.
            UpdateItems();

            // Counts owned items among helmet, armor and heal only, so owned runs 0 to 3; the mine
            // does not affect the message.
            int owned = 0;
            if (!m_priceHelmet.gameObject.activeInHierarchy)
                owned++;
            if (!m_priceArmor.gameObject.activeInHierarchy)
                owned++;
            if (!m_priceHeal.gameObject.activeInHierarchy)
                owned++;

            // For example, with helmet and heal held but no armor, two price transforms are
            // hidden, owned is 2, and the text becomes "One piece to go!".
            if (owned == 0)
            {
                m_message.text = @"Equip for next battle";
            }

            if (owned == 1)
            {
                m_message.text = @"Better than nothing";
            }

            if (owned == 2)
            {
                m_message.text = @"One piece to go!";
            }

            if (owned == 3)
            {
                m_message.text = @"<color=#60F81C>You’re all set!</color>";
            }
        }

        /// <summary>
        /// Looks up the weapon's static price and currency kind. When is_hard_price is 1 the price
        /// is compared against Money, otherwise against Golds, and a balance below the price opens
        /// the buy-currency dialog through m_root. It returns nothing, and each caller goes on to
        /// send the request after it.
        /// </summary>
        private void PrepareBuy(int id)
        {
            var price = StaticDb.Instance.weapon[id].price.Value;
            var hard = StaticDb.Instance.weapon[id].is_hard_price.Value == 1 ? true : false;

            if (hard && price > Reseption.RcClient.Instance.Rc.Money)
            {
                m_root.OnPressShowBuyGoldsDlg();
            }

            if (!hard && price > Reseption.RcClient.Instance.Rc.Golds)
            {
                m_root.OnPressShowBuyGoldsDlg();
            }
        }

        /// <summary>
        /// All four buy handlers follow the same order. They ignore the tap if a request for that
        /// item is pending or the item is already held (price hidden), run the funds check, set the
        /// lock, then send the request with a callback that clears the lock.
        /// </summary>
        public void OnBuyHelmet()
        {
            if (m_lockHelmetBuy)
                return;

            if (!m_priceHelmet.gameObject.activeInHierarchy)
                return;

            PrepareBuy(34);

            m_lockHelmetBuy = true;

            Cl2Rc_TryBuyWeapon.SendRequest(Reseption.RcClient.Instance.Rc, 34,
                OnBuyHelmetResult);
        }

        public void OnBuyMine()
        {
            if (m_lockMineBuy)
                return;

            if (!m_priceMine.gameObject.activeInHierarchy)
                return;

            PrepareBuy(52);

            m_lockMineBuy = true;

            Cl2Rc_TryBuyWeapon.SendRequest(Reseption.RcClient.Instance.Rc, 52,
                OnBuyMineResult);
        }

        public void OnBuyArmor()
        {
            if (m_lockArmorBuy)
                return;

            if (!m_priceArmor.gameObject.activeInHierarchy)
                return;

            PrepareBuy(33);

            m_lockArmorBuy = true;

            Cl2Rc_TryBuyWeapon.SendRequest(Reseption.RcClient.Instance.Rc, 33, 
                OnBuyArmorResult);
        }

        public void OnBuyHeal()
        {
            if (m_lockHealBuy)
                return;

            if (!m_priceHeal.gameObject.activeInHierarchy)
                return;

            PrepareBuy(32);

            m_lockHealBuy = true;

            Cl2Rc_TryBuyWeapon.SendRequest(Reseption.RcClient.Instance.Rc, 32,
                OnBuyHealResult);
        }

        void UpdateItems()
        {
            // Counters start hidden and prices shown each call; an item with a positive count
            // shows its counter and hides its price again, so a used-up item can be bought again.
            m_countHeal.gameObject.SetActive(false);
            m_countArmor.gameObject.SetActive(false);
            m_countHelmet.gameObject.SetActive(false);
            m_priceHeal.gameObject.SetActive(true);
            m_priceArmor.gameObject.SetActive(true);
            m_priceHelmet.gameObject.SetActive(true);
            m_priceMine.gameObject.SetActive(true);

            // Only entries with a non-null weapon_id and a positive count matter. The matching
            // icon is swapped to that weapon's sprite from the level factory by ID. The mine has
            // no counter, so only its price and icon change.
            foreach (var item in Reseption.RcClient.Instance.Rc.Items)
            {
                if (!item.weapon_id.IsNull && item.weapon_id.Value == 34 && item.count.Value > 0)
                {
                    m_countHelmet.gameObject.SetActive(true);
                    m_countHelmet.text = item.count.Value.ToString();
                    m_priceHelmet.gameObject.SetActive(false);

                    m_iconHelmet.sprite = LevelObjects.Factory.Instance.m_weapons[item.weapon_id.Value].m_icon;
                }
                else if (!item.weapon_id.IsNull && item.weapon_id.Value == 33 && item.count.Value > 0)
                {
                    m_countArmor.gameObject.SetActive(true);
                    m_countArmor.text = item.count.Value.ToString();
                    m_priceArmor.gameObject.SetActive(false);

                    m_iconArmor.sprite = LevelObjects.Factory.Instance.m_weapons[item.weapon_id.Value].m_icon;
                }
                else if (!item.weapon_id.IsNull && item.weapon_id.Value == 32 && item.count.Value > 0)
                {
                    m_countHeal.gameObject.SetActive(true);
                    m_countHeal.text = item.count.Value.ToString();
                    m_priceHeal.gameObject.SetActive(false);

                    m_iconHeal.sprite = LevelObjects.Factory.Instance.m_weapons[item.weapon_id.Value].m_icon;
                }
                else if (!item.weapon_id.IsNull && item.weapon_id.Value == 52 && item.count.Value > 0)
                {
                    m_priceMine.gameObject.SetActive(false);
                    m_iconMine.sprite = LevelObjects.Factory.Instance.m_weapons[item.weapon_id.Value].m_icon;
                }
            }
        }

        /// <summary>
        /// Syncs with the inventory every frame, so the panel follows item counts that change
        /// elsewhere. The text message is not refreshed here; it changes only at Start and after a
        /// purchase result.
        /// </summary>
        void Update()
        {
            UpdateItems();
        }

        /// <summary>
        /// Releases the lock and refreshes the message before inspecting the response, so a failed
        /// purchase also lets the button be pressed again. The handler is cast to the purchase
        /// operation's handler type, and analytics records the weapon's static name only when the
        /// response reports success. The other three result callbacks do the same for their own
        /// IDs.
        /// </summary>
        void OnBuyHelmetResult(MMO.Common.IOperationHandler handler, MMO.Common.EOpRet ret)
        {
            m_lockHelmetBuy = false;
            UpdateMessage();

            var res = handler as MMO.Client.Unity.Operations.Cl2Rc_TryBuyWeapon.Handler;

            if (res.Response.m_success)
            {
                AnalyticsManager.Instance.OnBuyWeapon(StaticDb.Instance.weapon[34].name.Value);
            }
        }

        void OnBuyMineResult(MMO.Common.IOperationHandler handler, MMO.Common.EOpRet ret)
        {
            m_lockMineBuy = false;
            UpdateMessage();

            var res = handler as MMO.Client.Unity.Operations.Cl2Rc_TryBuyWeapon.Handler;

            if (res.Response.m_success)
            {
                AnalyticsManager.Instance.OnBuyWeapon(StaticDb.Instance.weapon[52].name.Value);
            }
        }

        void OnBuyArmorResult(MMO.Common.IOperationHandler handler, MMO.Common.EOpRet ret)
        {
            m_lockArmorBuy = false;
            UpdateMessage();

            var res = handler as MMO.Client.Unity.Operations.Cl2Rc_TryBuyWeapon.Handler;

            if (res.Response.m_success)
            {
                AnalyticsManager.Instance.OnBuyWeapon(StaticDb.Instance.weapon[33].name.Value);
            }
        }

        void OnBuyHealResult(MMO.Common.IOperationHandler handler, MMO.Common.EOpRet ret)
        {
            m_lockHealBuy = false;
            UpdateMessage();

            var res = handler as MMO.Client.Unity.Operations.Cl2Rc_TryBuyWeapon.Handler;

            if (res.Response.m_success)
            {
                AnalyticsManager.Instance.OnBuyWeapon(StaticDb.Instance.weapon[32].name.Value);
            }
        }
    }
}
