/*
 * Shows a timed offer banner for a sale pack and buys the pack through IAP. On enable the banner
 * starts hidden. For a starter pack it stays hidden once the player owns the winter hat item;
 * otherwise the price is filled in and the banner shows while the account's age is inside the
 * offer window. Account age is the server's AccountCreateSecondsTime plus the seconds since login.
 * AnimateTimer updates the countdown each second and hides the banner when the window ends, and a
 * successful purchase stores the returned id as the hat and rebuilds the root screen's preview.
 */
using Core;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Reseption;
using MMO.Common;
using MMO.Common.Operations;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI
{
    using Reseption;

    public class StarterPackBanner : MonoBehaviour
    {
        static int   s_promoTime = 86400;   //24h

        public SelectCharacterScreen m_root;
        public Text m_price;
        public Text m_time;
        public CanvasGroup m_canvasGroup;
        public ESalePackType m_packType;

        private IAP m_inapp;
        /// <summary>
        /// Set when the component is created, so IAP.Instance is read at that point; OnEnable sets
        /// it again for starter packs.
        /// </summary>
        private string m_productName = IAP.Instance.STARTER_PACK;

        public void OnPressBuy()
        {
            // The handler is taken off first, so repeated presses keep a single callback.
            m_inapp.onOperationComplete -= OnCompeteBuy;
            m_inapp.onOperationComplete += OnCompeteBuy;
            m_inapp.TryBuy(m_productName);
        }

        /// <summary>
        /// Only a BuyGolds handler whose response reports success counts; any other result leaves
        /// the banner as it is.
        /// </summary>
        private void OnCompeteBuy(IOperationHandler handler)
        {
            Cl2Sv_BuyGolds.Handler cmd = handler as Cl2Sv_BuyGolds.Handler;

            if (cmd != null && cmd.Response.m_bSuccess == true)
            {
                // The response's vehicle id is stored as the hat id, and the preview is rebuilt so
                // the new hat shows on the selected vehicle.
                LocalStorage.Instance.m_hatId = cmd.Response.m_iVehicleId;
                LocalStorage.Instance.Save();

                m_root.ChangePreviewTank(m_root.SelectedVehicle);


                m_canvasGroup.alpha = 0.0f;

            }
        }

        private void OnEnable()
        {
            // The banner is hidden and unclickable until the checks below decide to show it.
            m_canvasGroup.alpha = 0.0f;
            m_canvasGroup.blocksRaycasts = false;
            m_canvasGroup.interactable = false;

            // For a starter pack, owning the winter hat ends OnEnable here: the banner stays
            // hidden and no timer starts.
            foreach(StaticData.item kItem in RcClient.Instance.Rc.Items)
            {
                if(m_packType == ESalePackType.STARTER_PACK)
                {
                    if(kItem.custom_item_id == (int)LocalStorage.ECustomItemId.WINTER_HAT)
                    {
                        return;
                    }
                }

            }


            if(m_packType == ESalePackType.STARTER_PACK)
            {
                m_productName = IAP.Instance.STARTER_PACK;
            }

            m_inapp = IAP.Instance;

            if (m_inapp.Inited == true)
            {
                m_price.text = m_inapp.GetPrice(m_productName);
            }
            else
            {
                // IAP is not ready yet, so the price fills in once init succeeds; the handler is
                // taken off first, so repeated enables keep a single one.
                m_inapp.onInitComplite -= OnInitComplite;
                m_inapp.onInitComplite += OnInitComplite;
            }

            if (m_packType == ESalePackType.STARTER_PACK)
            {
                // A starter pack shows during the first 86400 s of account age. E.g. an account
                // created 80000 s before login, with 1000 s since login, is 81000 s old, which is
                // under the limit.
                int iDiffTime = (int)(Time.time - RcClient.Instance.Rc.LoginTime);

                if (s_promoTime > RcClient.Instance.Rc.AccountCreateSecondsTime + iDiffTime)
                {
                    m_canvasGroup.alpha = 1.0f;
                    m_canvasGroup.blocksRaycasts = true;
                    m_canvasGroup.interactable = true;
                }
            }
            else
            {
                // Other packs show strictly between one and three promo periods of age, i.e.
                // between 86400 and 259200 seconds.
                int iDiffTime = (int)(Time.time - RcClient.Instance.Rc.LoginTime);

                if (s_promoTime < RcClient.Instance.Rc.AccountCreateSecondsTime + iDiffTime && s_promoTime * 3 > RcClient.Instance.Rc.AccountCreateSecondsTime + iDiffTime)
                {
                    m_canvasGroup.alpha = 1.0f;
                    m_canvasGroup.blocksRaycasts = true;
                    m_canvasGroup.interactable = true;
                }
            }

            StartCoroutine(AnimateTimer());
        }

        private void OnInitComplite(bool sucess)
        {
            if(sucess)
            {
                m_price.text = m_inapp.GetPrice(m_productName);
            }
        }

        private void OnDestroy()
        {
            IAP.Instance.onOperationComplete -= OnCompeteBuy;
            IAP.Instance.onInitComplite -= OnInitComplite;
        }

        /// <summary>
        /// Each second it recomputes the age and shows the time left until the pack's end (86400 or
        /// 259200 s). Once that end has passed, it hides the banner and stops.
        /// </summary>
        private IEnumerator AnimateTimer()
        {
            while(true)
            {
                int iDiffTime = (int)(Time.time - RcClient.Instance.Rc.LoginTime);

                if (m_packType == ESalePackType.STARTER_PACK)
                {
                    if (s_promoTime < RcClient.Instance.Rc.AccountCreateSecondsTime + iDiffTime)
                    {
                        m_canvasGroup.alpha = 0f;
                        m_canvasGroup.blocksRaycasts = false;
                        m_canvasGroup.interactable = false;
                        break;
                    }

                    m_time.text = Time2Str(s_promoTime - (RcClient.Instance.Rc.AccountCreateSecondsTime + iDiffTime));
                }
                else
                {
                    if (s_promoTime * 3 < RcClient.Instance.Rc.AccountCreateSecondsTime + iDiffTime)
                    {
                        m_canvasGroup.alpha = 0f;
                        m_canvasGroup.blocksRaycasts = false;
                        m_canvasGroup.interactable = false;
                        break;
                    }

                    m_time.text = Time2Str(s_promoTime * 3 - (RcClient.Instance.Rc.AccountCreateSecondsTime + iDiffTime));
                }

                yield return new WaitForSeconds(1.00f);
            }
        }

        /// <summary>
        /// Formats seconds as H:MM:SS, or as M:SS with unpadded minutes under an hour; e.g. 3725
        /// gives 1:02:05, 125 gives 2:05, and 0 gives 0:00.
        /// </summary>
        public string Time2Str(int iTime)
        {
            int iSeconds = 0;
            int iMinutes = 0;
            int iHours = 0;

            int iTimeCounter = iTime;

            if (iTimeCounter >= 3600)
            {
                iHours = iTimeCounter / 3600;
                iTimeCounter = iTimeCounter % 3600;
            }

            if (iTimeCounter >= 60)
            {
                iMinutes = iTimeCounter / 60;
                iTimeCounter = iTimeCounter % 60;
            }

            iSeconds = iTimeCounter;

            string str = string.Empty;
            if (iHours > 0)
            {
                str = iHours.ToString() + ":";
            }

            if (iMinutes < 10 && iHours > 0)
            {
                str += "0" + iMinutes.ToString() + ":";
            }
            else
            {
                str += iMinutes.ToString() + ":";
            }

            if (iSeconds < 10)
            {
                str += "0" + iSeconds.ToString();
            }
            else
            {
                str += iSeconds.ToString();
            }



            return str;
        }
    }
}
