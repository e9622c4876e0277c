/*
 * Each time the panel is enabled, it requests clan info. On success it rebuilds the member list
 * and writes the clan name, a fixed level of 1, the score as Respect and the leader's name into
 * m_info. Leaving sends a kick request for the player's own account with no callback, then hides
 * the parent dialog at once.
 */
using UnityEngine;
using UnityEngine.UI;
using MMO.Client.Unity.Operations;
using MMO.Common;
using MMO.Common.Operations;

namespace UI.Clan
{
    public class MyClanInfo : MonoBehaviour
    {
        public Text m_info;
        public MembersList m_members;
        public ClanDlg m_parent;

        void OnEnable ()
        {
            Cl2Rc_GetClanInfo.SendRequest(
                Reseption.RcClient.Instance.Rc
                , Reseption.RcClient.Instance.Rc.ClanId
                , Responce_GetClanInfo);
        }

        void Responce_GetClanInfo (IOperationHandler handler, EOpRet retCode)
        {
            if (retCode != EOpRet.Ok)
            {
                return;
            }

            m_members.UpdateList();
            // Stays empty if no member id matches m_leaderId; if several match, the last one wins.
            string name = string.Empty;
            foreach (var item in Reseption.RcClient.Instance.Rc.ClanInfo.m_members)
            {
                if (item.m_id == Reseption.RcClient.Instance.Rc.ClanInfo.m_leaderId)
                {
                    name = item.m_name;
                }
            }

            m_info.text = Reseption.RcClient.Instance.Rc.ClanInfo.m_name + "    Level: 1\n" +
                "Respect: " + Reseption.RcClient.Instance.Rc.ClanInfo.m_score.ToString() + "\n" +
                "Leader: " + name;
        }

        public void OnPressLeave ()
        {
            Cl2Rc_KickFromClan.SendRequest(
                Reseption.RcClient.Instance.Rc
                , Reseption.RcClient.Instance.Rc.AccountId
                , Reseption.RcClient.Instance.Rc.ClanId
                , null);

            // Hidden without waiting for the reply, since the request above has no callback.
            m_parent.gameObject.SetActive(false);
        }
    }
}
