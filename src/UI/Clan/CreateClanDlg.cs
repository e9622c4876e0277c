/*
 * Clan creation form. The press sends both names to the server while the form is dimmed and
 * blocked behind a waiting indicator. The reply unblocks the form and then either closes the
 * dialog on success or writes the error message for the returned code.
 */
using UnityEngine;
using UnityEngine.UI;
using Reseption;
using MMO.Common.Operations;
using MMO.Common;

namespace UI.Clan
{
    public class CreateClanDlg : MonoBehaviour
    {
        public InputField m_clanName;
        public InputField m_clanShortName;
        public CanvasGroup m_group;
        public Text m_err;
        public Transform m_waiter;

        void Start()
        {
        }

        public void OnPressCreateClan()
        {
            // Blocking the whole CanvasGroup disables its controls while the request is pending.
            m_group.interactable = false;
            m_group.alpha = 0.5f;
            m_waiter.gameObject.SetActive(true);
            MMO.Client.Unity.Operations.Cl2Rc_TryCreateClan.SendRequest(RcClient.Instance.Rc, m_clanName.text, m_clanShortName.text, Responce_TryCreateClan);
        }

        void Responce_TryCreateClan(IOperationHandler handler, EOpRet retCode)
        {
            m_group.interactable = true;
            m_group.alpha = 1.0f;
            m_waiter.gameObject.SetActive(false);
            // Only ET_Error skips reading the response; any other return reads it. Codes not
            // listed below leave m_err as it was.
            if (retCode != EOpRet.ET_Error)
            {
                Cl2Rc_TryCreateClan.Response response = handler.GetResponse() as Cl2Rc_TryCreateClan.Response;
                if (response.m_retCode == ETryCreateClanRet.ETCCR_OK)
                {
                    // Success closes the dialog the same way as Cancel; the typed names and any
                    // old error text remain for the next opening.
                    OnPressCancel();
                }
                else if (response.m_retCode == ETryCreateClanRet.ETCCR_CLAN_NAME_INVALID_SYM)
                {
                    m_err.text = "Invalid symbol in NAME!";
                }
                else if (response.m_retCode == ETryCreateClanRet.ETCCR_CLAN_NAME_ALREADY_EXIST)
                {
                    m_err.text = "A clan with that NAME already exists!";
                }
                else if (response.m_retCode == ETryCreateClanRet.ETCCR_CLAN_SHORT_NAME_INVALID_SYM)
                {
                    m_err.text = "Invalid symbol in SHORT NAME!";
                }
                else if (response.m_retCode == ETryCreateClanRet.ETCCR_CLAN_SHORT_NAME_ALREADY_EXIST)
                {
                    m_err.text = "A clan with that SHORT NAME already exists!";
                }
                else if (response.m_retCode == ETryCreateClanRet.ETCCR_YOU_NOT_VIP)
                {
                    m_err.text = "You Not VIP!";
                }
                else if (response.m_retCode == ETryCreateClanRet.ETCCR_ERROR)
                {
                    m_err.text = "Unknown error!:( Relogin or try later.";
                }
            }
        }

        public void OnPressCancel()
        {
            gameObject.SetActive(false);
        }
    }
}
