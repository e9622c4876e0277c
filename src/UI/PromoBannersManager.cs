/*
 * Initialises every banner, then shows the first enabled one in array order together with the
 * background, so at most one banner appears per Start. Closing hides the background and all
 * banners, and pressing a tank offer opens the garage with that tank selected.
 */
using UnityEngine;
using UnityEngine.UI;

using Vector3 = UnityEngine.Vector3;

namespace UI
{
    public class PromoBannersManager : MonoBehaviour
    {
        public SelectCharacterScreen m_root;
        public Transform m_bg;
        public PromoBanner[] m_banners;

        // Use this for initialization
        void Start()
        {
            foreach (var item in m_banners)
            {
                item.Init(this);
            }

            foreach (var item in m_banners)
            {
                if(item.IsEnable)
                {
                    item.Show();
                    m_bg.gameObject.SetActive(true);
                    return;
                }
            }

        }

        public void OnPressClose()
        {
            m_bg.gameObject.SetActive(false);
            foreach (var item in m_banners)
            {
                item.gameObject.SetActive(false);
            }
        }

        public void OnPressShow(PromoBanner banner)
        {
            switch (banner.m_type)
            {
                case EBannerType.BUY_TANK:
                    m_root.OnOpenGarageAndSelectVehicle(banner.m_tankId);
                    break;
                // Other banner types do nothing here; the banner closes itself after this call
                // returns.
                default:
                    break;
            }
        }
    }
}
