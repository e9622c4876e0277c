/*
 * Sells two currencies from one dialog: store packs bought through Utils.IAP, and gold requested
 * through Rc.TryBuyGold in exchange for Money, where the preset gold amounts first need a local
 * Money minimum. OnEnable must run before a store purchase, because it caches the IAP instance in
 * m_inapp and also fills the price labels and sale badges. OnCompeteBuy stays subscribed for the
 * object's whole life and records each successful pack purchase in the player's Sales flags.
 * OnEnable reads those flags the next time the dialog opens, and they also drive the character
 * screen's x2bonus marker.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace UI
{
    public class BuyCoinsDlg : MonoBehaviour
    {
        public Text	m_smallPrice;
        public Text	m_mediumPrice;
        public Text	m_bigPrice;
        public Text	m_big2xPrice;
        public Text	m_ultimatePrice;
        public Transform m_buyMoneyDlg;
        public Transform m_buyGoldsDlg;
        public Transform m_buyMoneyBtn;
        public Transform m_buyGoldsBtn;

        /// <summary>
        /// Each pack has three badge panels, x20, x15 and x10, and OnEnable leaves exactly one of
        /// them active per pack according to the Sales flags.
        /// </summary>
        [Space(15)]
        public GameObject pnlSmall_x10;
        public GameObject pnlSmall_x15;
        public GameObject pnlSmall_x20;

        [Space(5)]
        public GameObject pnlMedium_x10;
        public GameObject pnlMedium_x15;
        public GameObject pnlMedium_x20;

        [Space(5)]
        public GameObject pnlBig_x10;
        public GameObject pnlBig_x15;
        public GameObject pnlBig_x20;

        [Space(5)]
        public GameObject pnlBig2_x10;
        public GameObject pnlBig2_x15;
        public GameObject pnlBig2_x20;

        [Space(5)]
        public GameObject pnlUltra_x10;
        public GameObject pnlUltra_x15;
        public GameObject pnlUltra_x20;


        private int m_iCount = 0;
        /// <summary>
        /// Null until OnEnable assigns the IAP instance; OnPressBuyMoney(int) reads it to pick and
        /// buy a pack.
        /// </summary>
        private Utils.IAP			m_inapp = null;
        /// <summary>
        /// Found once in Start and may stay null, which OnCompeteBuy checks before touching
        /// x2bonus.
        /// </summary>
        private SelectCharacterScreen m_characterscreen = null;

        void Start ()
        {
            // Subscribed in Start and removed only in OnDestroy, so purchase results are still
            // handled after OnPressBuyMoney(int) has hidden the dialog.
            Utils.IAP.Instance.onOperationComplete += OnCompeteBuy;
            m_characterscreen = FindObjectOfType<SelectCharacterScreen>();
        }

        void OnDestroy ()
        {
            Utils.IAP.Instance.onOperationComplete -= OnCompeteBuy;
        }

        public void OnPressExit()
        {
            this.gameObject.SetActive( false );
        }

        public void OnPressBuyMoney()
        {
            m_buyMoneyDlg.gameObject.SetActive(true);
            m_buyGoldsDlg.gameObject.SetActive(false);
            m_buyMoneyBtn.gameObject.SetActive(false);
            m_buyGoldsBtn.gameObject.SetActive(true);
        }

        public void OnPressBuyGold()
        {
            m_buyMoneyDlg.gameObject.SetActive(false);
            m_buyGoldsDlg.gameObject.SetActive(true);
            m_buyMoneyBtn.gameObject.SetActive(true);
            m_buyGoldsBtn.gameObject.SetActive(false);
        }

        public void OnPressBuyGold(int iCount)
        {
            // Each preset gold amount has a local Money minimum: 2500 needs 250, 7500 needs 650,
            // 25000 needs 2000, 75000 needs 5400 and 250000 needs 16500. With Money 600 and iCount
            // 7500, the player is switched to the Money page instead. An amount not in this list
            // goes straight to the request.
            if ( 2500 == iCount && Reseption.RcClient.Instance.Rc.Money < 250 )
            {
                OnPressBuyMoney();
                return;
            }
            if ( 7500 == iCount && Reseption.RcClient.Instance.Rc.Money < 650 )
            {
                OnPressBuyMoney();
                return;
            }
            if ( 25000 == iCount && Reseption.RcClient.Instance.Rc.Money < 2000 )
            {
                OnPressBuyMoney();
                return;
            }
            if ( 75000 == iCount && Reseption.RcClient.Instance.Rc.Money < 5400 )
            {
                OnPressBuyMoney();
                return;
            }
            if ( 250000 == iCount && Reseption.RcClient.Instance.Rc.Money < 16500 )
            {
                OnPressBuyMoney();
                return;
            }

            // The dialog closes and the analytics event is sent only when the response reports
            // success; otherwise nothing visible changes.
            MMO.Client.Unity.Reseption.Rc.Instance.TryBuyGold(iCount, delegate( MMO.Common.IOperationHandler handler, MMO.Common.EOpRet retCode)
            {
                MMO.Client.Unity.Operations.Cl2Sv_BuyGolds.Handler op = handler as MMO.Client.Unity.Operations.Cl2Sv_BuyGolds.Handler;

                if ( op.Response.m_bSuccess )
                {
                    gameObject.SetActive( false );
                    // The level is derived from the player's current Xp through
                    // Core.Game.Xp2LevelId and is sent as a string.
                    UnityEngine.Analytics.Analytics.CustomEvent( "BuyGold", new Dictionary<string, object>{
                        { "count", iCount }
                        , { "user_level", Core.Game.Xp2LevelId( Reseption.RcClient.Instance.Rc.Xp ).ToString() }
                    });
                }
            }
            );
        }

        public void OnPressBuyMoney(int iCount)
        {
            // Maps the amount to a store pack: 1200, 2500, 6500 and 14000 pick their own packs,
            // and every other amount, 500 included, falls back to the small pack.
            string pack = m_inapp.GOLDS_PACK_SMALL;
            if ( 1200 == iCount ) pack = m_inapp.GOLDS_PACK_MEDIUM;
            if ( 2500 == iCount ) pack = m_inapp.GOLDS_PACK_BIG;
            if ( 6500 == iCount ) pack = m_inapp.GOLDS_PACK_BIG2X;
            if ( 14000 == iCount ) pack = m_inapp.GOLDS_PACK_ULTRA;

            // 888 leaves without starting a store purchase or hiding the dialog.
            if ( 888 == iCount )
            {
                return;
            }

            m_iCount = iCount;
            m_inapp.TryBuy( pack );
            // The dialog hides as soon as the purchase starts; the outcome arrives later through
            // OnCompeteBuy.
            this.gameObject.SetActive( false );
		}

        void OnCompeteBuy(MMO.Common.IOperationHandler handler)
        {
            MMO.Client.Unity.Operations.Cl2Sv_BuyGolds.Handler op = handler as MMO.Client.Unity.Operations.Cl2Sv_BuyGolds.Handler;

            if ( null == op || ! op.Response.m_bSuccess )
                return;

            // The bought amount is recovered from the request token with the session token. A
            // pack's first purchase sets its x20 flag and the second sets its x15 flag, and later
            // purchases change nothing. For example, a first 1200 buy sets medium_x20 and a second
            // sets medium_x15.
            switch ( MMO.Common.Utils.Shop.GetMoneyFromHash(MMO.Client.Unity.Reseption.Rc.Instance.Token, op.Request.m_strToken) )
            {
                case 500:
                    if (!Reseption.RcClient.Instance.Rc.Sales.small_x20)
                        Reseption.RcClient.Instance.Rc.Sales.small_x20 = true;
                    else if (!Reseption.RcClient.Instance.Rc.Sales.small_x15)
                        Reseption.RcClient.Instance.Rc.Sales.small_x15 = true;
                    break;
                case 1200:
                    if (!Reseption.RcClient.Instance.Rc.Sales.medium_x20)
                        Reseption.RcClient.Instance.Rc.Sales.medium_x20 = true;
                    else if (!Reseption.RcClient.Instance.Rc.Sales.medium_x15)
                        Reseption.RcClient.Instance.Rc.Sales.medium_x15 = true;
                    break;
                case 2500:
                    if (!Reseption.RcClient.Instance.Rc.Sales.big_x20)
                        Reseption.RcClient.Instance.Rc.Sales.big_x20 = true;
                    else if (!Reseption.RcClient.Instance.Rc.Sales.big_x15)
                        Reseption.RcClient.Instance.Rc.Sales.big_x15 = true;
                    break;
                case 6500:
                    if (!Reseption.RcClient.Instance.Rc.Sales.big2_x20)
                        Reseption.RcClient.Instance.Rc.Sales.big2_x20 = true;
                    else if (!Reseption.RcClient.Instance.Rc.Sales.big2_x15)
                        Reseption.RcClient.Instance.Rc.Sales.big2_x15 = true;
                    break;
                case 14000:
                    if (!Reseption.RcClient.Instance.Rc.Sales.ultra_x20)
                        Reseption.RcClient.Instance.Rc.Sales.ultra_x20 = true;
                    else if (!Reseption.RcClient.Instance.Rc.Sales.ultra_x15)
                        Reseption.RcClient.Instance.Rc.Sales.ultra_x15 = true;
                    break;
            }

            if ( m_characterscreen )
            {
                // x2bonus stays visible until all five packs have their x20 flag set.
                m_characterscreen.x2bonus.SetActive( ! (Reseption.RcClient.Instance.Rc.Sales.small_x20 && Reseption.RcClient.Instance.Rc.Sales.medium_x20 && Reseption.RcClient.Instance.Rc.Sales.big_x20 && Reseption.RcClient.Instance.Rc.Sales.big2_x20 && Reseption.RcClient.Instance.Rc.Sales.ultra_x20) );
            }
        }

        void OnEnable()
        {
            m_inapp = Utils.IAP.Instance;
            m_smallPrice.text   = m_inapp.GetPrice( Utils.IAP.Instance.GOLDS_PACK_SMALL );
            m_mediumPrice.text  = m_inapp.GetPrice( Utils.IAP.Instance.GOLDS_PACK_MEDIUM );
            m_bigPrice.text     = m_inapp.GetPrice( Utils.IAP.Instance.GOLDS_PACK_BIG );
            m_big2xPrice.text   = m_inapp.GetPrice( Utils.IAP.Instance.GOLDS_PACK_BIG2X );
            m_ultimatePrice.text= m_inapp.GetPrice( Utils.IAP.Instance.GOLDS_PACK_ULTRA );

            // All x15 badges are reset first, because the chain below turns on at most one of
            // them.
            pnlSmall_x15.SetActive(false);
            pnlMedium_x15.SetActive(false);
            pnlBig_x15.SetActive(false);
            pnlBig2_x15.SetActive(false);
            pnlUltra_x15.SetActive(false);

            var sales = Reseption.RcClient.Instance.Rc.Sales;

            // Checks packs from largest to smallest and picks the first one bought exactly once
            // (x20 set, x15 not). That pack gets the x15 badge only if no larger pack already has
            // x15 set. With only small_x20 set, the chain reaches small and shows pnlSmall_x15.
            if (sales.ultra_x20 && !sales.ultra_x15)
                pnlUltra_x15.SetActive(true);
            else if (sales.big2_x20 && !sales.big2_x15)
            {
                if (!sales.ultra_x15) pnlBig2_x15.SetActive(true);
            }
            else if (sales.big_x20 && !sales.big_x15)
            {
                if (!sales.ultra_x15 && !sales.big2_x15) pnlBig_x15.SetActive(true);
            }
            else if (sales.medium_x20 && !sales.medium_x15)
            {
                if (!sales.ultra_x15 && !sales.big2_x15 && !sales.big_x15) pnlMedium_x15.SetActive(true);
            }
            else if (sales.small_x20 && !sales.small_x15)
            {
                if (!sales.ultra_x15 && !sales.big2_x15 && !sales.big_x15 && !sales.medium_x15) pnlSmall_x15.SetActive(true);
            }

            // These lines read activeSelf of the x15 panels, so they must run after the chain
            // above. A never-bought pack shows x20; otherwise it shows x15 if chosen above, else
            // x10. Continuing the example, small shows x15 while every other pack shows x20.
            pnlSmall_x10.SetActive(sales.small_x20 && (sales.small_x15 || !pnlSmall_x15.activeSelf));
            pnlSmall_x20.SetActive(!sales.small_x20);

            pnlMedium_x10.SetActive(sales.medium_x20 && (sales.medium_x15 || !pnlMedium_x15.activeSelf));
            pnlMedium_x20.SetActive(!sales.medium_x20);

            pnlBig_x10.SetActive(sales.big_x20 && (sales.big_x15 || !pnlBig_x15.activeSelf));
            pnlBig_x20.SetActive(!sales.big_x20);

            pnlBig2_x10.SetActive(sales.big2_x20 && (sales.big2_x15 || !pnlBig2_x15.activeSelf));
            pnlBig2_x20.SetActive(!sales.big2_x20);

            pnlUltra_x10.SetActive(sales.ultra_x20 && (sales.ultra_x15 || !pnlUltra_x15.activeSelf));
            pnlUltra_x20.SetActive(!sales.ultra_x20);
        }
    }
}
