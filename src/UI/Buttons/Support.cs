/*
 * Opens a mail draft to the support address when the button is clicked. The draft carries the
 * configured subject and a body that appends the app log, device model and operating system.
 */
using UnityEngine;
using UnityEngine.UI;
using EntryPoint;

namespace UI.Buttons
{
    [RequireComponent(typeof(Button))]
    public class Support : MonoBehaviour
    {
        public string m_strSubject;
        public string m_strBody;
        public readonly string Mail = "support@mail.example";

        void Start()
        {
            // Added in Start and removed in OnDestroy, the button's whole lifetime.
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        void OnDestroy()
        {
            GetComponent<Button>().onClick.RemoveListener(OnClick);
        }

        void OnClick()
        {
            string strSubject = MyEscapeURL(m_strSubject);
            string strBody = MyEscapeURL(m_strBody + "\n" + AppEntry.Instance.Log + " FROM:" + SystemInfo.deviceModel + " " + SystemInfo.operatingSystem
                + "\n What happened?: ");

            Application.OpenURL("mailto:" + Mail + "?subject=" + strSubject + "&body=" + strBody);
        }

        /// <summary>
        /// EscapeURL encodes spaces as plus signs, but mailto fields take %20 for a space, so the
        /// signs are swapped.
        /// </summary>
        string MyEscapeURL(string url)
        {
            return WWW.EscapeURL(url).Replace("+", "%20");
        }
    }
}
