/*
 * Rebuilds the clan member rows under this transform from the shared Rc clan info. Each member
 * gets one row with its name and last-online time in local time. The kick button is shown only
 * when the current account is the clan leader, and row transparency alternates. Each row keeps a
 * reference back here so it can ask for a rebuild after a kick.
 */
using UnityEngine;
using UnityEngine.UI;
using MMO.Client.Unity.Operations;
using MMO.Common;
using MMO.Common.Operations;

namespace UI.Clan
{
    public class MembersList : MonoBehaviour
    {
        public MembersListItem  m_memListPref; 

        public void UpdateList ()
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same during
            // this loop and every old row gets removed.
            for(int i=0;i<transform.childCount; ++i)
            {
                Destroy(transform.GetChild(i).gameObject);
            }

            int iRow = 0;
            foreach (var item in Reseption.RcClient.Instance.Rc.ClanInfo.m_members)
            {
                ++iRow;
                MembersListItem mem =  Instantiate(m_memListPref, transform);

                mem.Id = item.m_id;
                mem.Parent = this;

				mem.m_name.text = item.m_name;
				mem.m_online.text = item.m_onlineUtc.ToLocalTime().ToString();

                if (Reseption.RcClient.Instance.Rc.AccountId == Reseption.RcClient.Instance.Rc.ClanInfo.m_leaderId)
                {
                    mem.m_kick.gameObject.SetActive(true);
                }
                else
                {
                    mem.m_kick.gameObject.SetActive(false);
                }

                var im = mem.GetComponent<UnityEngine.UI.Image>();
                // Odd rows (iRow 1, 3, …) get alpha 0.7 and even rows get 0.4; the prefab's RGB is
                // kept, so the second member is drawn at 0.4.
                im.color = new Color(im.color.r, im.color.g, im.color.b, ((iRow % 2) == 0) ? 0.4f : 0.7f);
            }


        }
    }
}
