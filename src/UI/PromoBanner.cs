/*
 * A promotional banner whose visibility depends on a remote-settings key, a maximum show count, a
 * cooldown between shows and, for tank offers, whether the tank is already owned. Init loads the
 * count and cooldown from PlayerPrefs, keyed by the enable key plus a remote token so that a new
 * token starts from zero, and ticks the cooldown down once. Show saves the incremented count and
 * resets the cooldown. Tapping the banner asks the manager to act on it and then closes it, while
 * a child named Close only closes it.
 */
using UnityEngine;
using UnityEngine.UI;

using Vector3 = UnityEngine.Vector3;

namespace UI
{
    [RequireComponent(typeof(Button))]
    public class PromoBanner : MonoBehaviour
    {
        public string m_enableKey;
        public EBannerType m_type;
        public int m_tankId;

        public int m_maxShowCount;
        public int m_maxShowDelay;

        Button m_buttonClose;

        int m_showCount = 0;
        int m_showDelay = 0;

        PromoBannersManager m_manager;

        string m_initialToken = string.Empty;

        public bool IsEnable
        {
            get
            {
                if (UnityEngine.RemoteSettings.GetBool(m_enableKey) == false)
                    return false;

                // The check is strictly greater, so with m_maxShowCount 2 the banner can show at
                // stored counts 0, 1 and 2, three times in all.
                if (m_showCount > m_maxShowCount)
                    return false;

                if (m_showDelay > 0)
                    return false;

                if (m_type == EBannerType.BUY_TANK)
                {
                    foreach (var item in Reseption.RcClient.Instance.Rc.Items)
                    {
                        if (item.vehicle_id.Value == m_tankId)
                            return false;
                    }
                }

                return true;
            }
        }

        public void Show()
        {
            this.gameObject.SetActive(true);

            PlayerPrefs.SetInt(m_enableKey + ".showCount" + m_initialToken, m_showCount + 1);
            PlayerPrefs.SetInt(m_enableKey + ".showDelay" + m_initialToken, m_maxShowDelay);
            PlayerPrefs.Save();
        }

        public void Init(PromoBannersManager manager)
        {
            m_manager = manager;

            if (UnityEngine.RemoteSettings.GetBool(m_enableKey))
            {
                m_initialToken = UnityEngine.RemoteSettings.GetString(m_enableKey + ".token");

                m_showCount = PlayerPrefs.GetInt(m_enableKey + ".showCount" + m_initialToken, 0);
                m_showDelay = PlayerPrefs.GetInt(m_enableKey + ".showDelay" + m_initialToken, 0);

                // Each Init lowers the stored delay by one. With m_maxShowDelay 2, Show stores 2;
                // the next Init leaves 1 and hides the banner, and the one after leaves 0, so it
                // may show again.
                m_showDelay--;

                PlayerPrefs.SetInt(m_enableKey + ".showDelay" + m_initialToken, m_showDelay);
                PlayerPrefs.Save();
            }
        }

        void Start()
        {
            var close = this.transform.Find("Close");

            if (close != null)
            {
                m_buttonClose = close.GetComponent<Button>();
                if (m_buttonClose != null)
                {
                    m_buttonClose.onClick.AddListener(OnPressClose);
                }
            }

            var button = this.GetComponent<Button>();
            button.onClick.AddListener(OnPress);
        }

        void OnDestroy()
        {
            if (m_buttonClose != null)
            {
                m_buttonClose.onClick.RemoveAllListeners();
            }
        }

        void OnPressClose()
        {
            this.gameObject.SetActive(false);

            m_manager.OnPressClose();
        }

        void OnPress()
        {
            m_manager.OnPressShow(this);
            OnPressClose();
        }
    }
}
