/*
 * Each time the view is enabled, it requests the top clans list. When the reply is Ok, it replaces
 * the child rows with one TopClansViewItem per entry of Rc.TopClans, in list order. Rows are
 * numbered from 1 and show the name, member count and score.
 */
using UnityEngine;
using UnityEngine.UI;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Operations;

namespace UI.Clan
{
    public class TopClansView : MonoBehaviour
    {
        public TopClansViewItem m_listItem;

        void OnEnable ()
        {
            Cl2Rc_GetTopClans.SendRequest(Reseption.RcClient.Instance.Rc, Responce_GetTopClans);
        }

        void Responce_GetTopClans (IOperationHandler handler, EOpRet retCode)
        {
            // On failure the rows already shown stay as they were.
            if (retCode != EOpRet.Ok)
            {
                return;
            }

            for (int i = 0; i < transform.childCount; ++i)
            {
                Destroy(transform.GetChild(i).gameObject);
            }

            int iRow = 0;
            foreach (var item in Reseption.RcClient.Instance.Rc.TopClans)
            {
                ++iRow;

                var topView = Instantiate(m_listItem, transform);
                topView.m_position.text = iRow.ToString();
                topView.m_name.text = item.m_name;
                topView.m_mambers.text = item.m_members.ToString();
                topView.m_respect.text = item.m_score.ToString();

                var im = topView.GetComponent<UnityEngine.UI.Image>();
                // Alpha alternates: row 1 gets 0.7, row 2 gets 0.4, and so on; RGB is kept from
                // the prefab.
                im.color = new Color(im.color.r, im.color.g, im.color.b, ((iRow % 2) == 0) ? 0.4f : 0.7f);
            }
        }
    }
}
