/*
 * Shows how many friends are online and whether unread messages exist, rebuilding both every frame
 * from the client's friend list and message queue, and lets a button toggle the friend list view.
 */
using MMO.Client.Unity;
using MMO.Client.Unity.Reseption;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Vector3 = UnityEngine.Vector3;

namespace UI
{
    public class FriendsDlg : MonoBehaviour
    {
        public Text m_onlineStatus;
        public Transform m_listView;
        public Transform m_unreadableMessage;

        public void OnPressOpenList()
        {
            m_listView.gameObject.SetActive(!m_listView.gameObject.activeInHierarchy);
        }
    
        void Start()
        {
        }

        void Update()
        {
            m_onlineStatus.text = "Friends online: ";
            int online = 0;
            foreach (var item in Reseption.RcClient.Instance.Rc.Friends)
            {
                if (item.online)
                    online++;
            }
            // Produces text such as "Friends online: 3/10" when 3 of 10 friends are online.
            m_onlineStatus.text += online.ToString() + "/" + Reseption.RcClient.Instance.Rc.Friends.Count.ToString();

            m_unreadableMessage.gameObject.SetActive(Reseption.RcClient.Instance.Rc.NotReadedMessages.Count > 0);
        }
    }
}
