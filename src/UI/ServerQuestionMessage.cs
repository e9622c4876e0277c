/*
 * Shows one server question at a time and sends the player's answer. Show stores the question's
 * guid; OK sends it with true and Cancel with false. After answering, each takes the next task off
 * the shared RcClient queue, which SelectCharacterScreen also reads, or hides the dialog when none
 * remain.
 */
using Core;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Reseption;
using MMO.Common.NetData;
using MMO.Common.Operations;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    using Reseption;

    public class ServerQuestionMessage : MonoBehaviour
    {
        public Text m_message;
        /// <summary>
        /// Guid of the question on screen; each answer is sent for it before Show replaces it.
        /// </summary>
        private string m_guid;

        public void Show(string text, string guid)
        {
            m_message.text = text;

            m_guid = guid;
            
            this.gameObject.SetActive(true);
        }

        public void OnPressOk()
        {
            Cl2Rc_ServerQuestionResult.SendRequest(RcClient.Instance.Rc, m_guid, true, null);

            if (RcClient.Instance.Rc.Tasks != null && RcClient.Instance.Rc.Tasks.Count > 0)
            {
                var task = RcClient.Instance.Rc.Tasks[0];
                RcClient.Instance.Rc.Tasks.Remove(task);

                Show(task.m_text, task.m_guid);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }

        public void OnPressCancel()
        {
            Cl2Rc_ServerQuestionResult.SendRequest(RcClient.Instance.Rc, m_guid, false, null);

            if (RcClient.Instance.Rc.Tasks != null && RcClient.Instance.Rc.Tasks.Count > 0)
            {
                var task = RcClient.Instance.Rc.Tasks[0];
                RcClient.Instance.Rc.Tasks.Remove(task);

                Show(task.m_text, task.m_guid);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
