/*
 * Represents one clan member row and holds the member Id and the owning MembersList. Pressing kick
 * sends two requests in a chain: first kick this member, then fetch the clan info again. The
 * parent then rebuilds every row.
 */
using UnityEngine;
using UnityEngine.UI;
using MMO.Client.Unity.Operations;
using MMO.Common;
using MMO.Common.Operations;

namespace UI.Clan
{
    public class MembersListItem : MonoBehaviour
    {
        public Text m_name;
        public Text m_online;
        public Button m_kick;

        public int Id { get; set; }
        public MembersList Parent { get; set; }

        public void OnPressKick ()
        {
            // Disabled so this row can't send a second kick; the rebuild that follows replaces the
            // row anyway.
            m_kick.interactable = false;

            Cl2Rc_KickFromClan.SendRequest(
                Reseption.RcClient.Instance.Rc
                , Id
                , Reseption.RcClient.Instance.Rc.ClanId
                , Responce_KickFromClan);
        }

        /// <summary>
        /// The clan info is fetched again whatever the kick's return code.
        /// </summary>
        void Responce_KickFromClan (IOperationHandler handler, EOpRet retCode)
        {
            Cl2Rc_GetClanInfo.SendRequest(
                Reseption.RcClient.Instance.Rc
                , Reseption.RcClient.Instance.Rc.ClanId
                , Responce_GetClanInfo);
        }

        void Responce_GetClanInfo (IOperationHandler handler, EOpRet retCode)
        {
            Parent.UpdateList();
        }
    }
}
