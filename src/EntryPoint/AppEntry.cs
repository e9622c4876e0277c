using System.Text;
using UnityEngine;

namespace EntryPoint
{
    /// <summary>
    /// The application's entry object, kept across scenes. It starts the ad networks and keeps this
    /// run's log, which the support mail attaches.
    /// </summary>
    public class AppEntry : MonoBehaviour
    {
        public static AppEntry Instance { get; private set; }

        private StringBuilder m_log = new StringBuilder();

        /// <summary>
        /// Every line logged since the entry woke, as Debug printed it, one a line.
        /// </summary>
        public string Log
        {
            get { return m_log.ToString(); }
        }

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            Application.logMessageReceived += OnLogMessage;
            Utils.AdsManager.Instance.Init();
        }

        void OnDestroy()
        {
            Application.logMessageReceived -= OnLogMessage;
        }

        void OnLogMessage(string strCondition, string strStackTrace, LogType type)
        {
            m_log.AppendLine(type == LogType.Log ? strCondition : type + ": " + strCondition);
        }

        public static void DestroyGameObject(GameObject go, float fDelay)
        {
            Destroy(go, fDelay);
        }
    }
}
