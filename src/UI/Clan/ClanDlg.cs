/*
 * Clan window with a top-clans page and a my-clan page, switched by their buttons. Each enable
 * opens the top-clans page. From the client's clan ID it enables either My Clan (zero or above) or
 * Create Clan (negative), never both.
 */
using Reseption;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Clan
{
    public class ClanDlg : MonoBehaviour
    {
        public Transform m_topClansPage;
        public Transform m_myClanPage;
        public Button m_myClanBtn;
        public Button m_createClanBtn;
        public Transform m_createClanDlg;

        public void OnPressExit()
        {
            gameObject.SetActive(false);
        }

        public void OnPressCreateClan()
        {
            m_createClanDlg.gameObject.SetActive(true);
        }

        public void OnPressMyClan()
        {
            m_topClansPage.gameObject.SetActive(false);
            m_myClanPage.gameObject.SetActive(true);
        }

        public void OnPressTopClan()
        {
            m_topClansPage.gameObject.SetActive(true);
            m_myClanPage.gameObject.SetActive(false);
        }

        void OnEnable()
        {
            m_topClansPage.gameObject.SetActive(true);
            m_myClanPage.gameObject.SetActive(false);
            if (RcClient.Instance.Rc.ClanId >= 0)
            {
                m_myClanBtn.interactable = true;
                m_createClanBtn.interactable = false;
            }
            else
            {
                m_myClanBtn.interactable = false;
                m_createClanBtn.interactable = true;
            }
        }
    }
}
