/*
 * Language picker button. On enable it applies the language stored in PlayerPrefs, or one derived
 * from the system language when none is stored, and hooks the button to open the selection dialog.
 * Choosing a language applies it, closes the dialog and shows only the flag view whose m_eName
 * matches it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ButtonSelectLanguage : MonoBehaviour
    {
        public LanguageContentView[] m_arLanguages;
        public Transform m_selectDlg;

        void OnEnable()
        {
            // Russian for the listed system languages, Polish for Polish and English otherwise;
            // this is used only when the language key is absent.
            var current = (int)ELanguage.English;
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Russian:
                case SystemLanguage.Belarusian:
                case SystemLanguage.Slovenian:
                case SystemLanguage.Ukrainian:
                    current = (int)ELanguage.Russian;
                    break;
                case SystemLanguage.Polish:
                    current = (int)ELanguage.Polish;
                    break;
                default:
                    {
                        current = (int)ELanguage.English;
                    }
                    break;
            }

            OnSelectLanguage(PlayerPrefs.GetInt("language", current));

            // Added on enable and removed on disable, so toggling the object doesn't stack
            // listeners.
            GetComponent<Button>().onClick.AddListener(OnShowDlg);
        }

        void OnChangeLanguage()
        {
            foreach (LanguageContentView obj in m_arLanguages)
            {
                if (LocalizedText.Language == obj.m_eName)
                {
                    obj.m_view.gameObject.SetActive(true);
                }
                else
                {
                    obj.m_view.gameObject.SetActive(false);
                }
            }
        }

        void OnDisable()
        {
            GetComponent<Button>().onClick.RemoveListener(OnShowDlg);
        }

        void OnShowDlg()
        {
            m_selectDlg.gameObject.SetActive(true);            
        }

        /// <summary>
        /// Takes an int so it can be wired to UI events; the value is cast to ELanguage as given.
        /// </summary>
        public void OnSelectLanguage(int language)
        {
            LocalizedText.SelectLanguage((ELanguage)language);

            m_selectDlg.gameObject.SetActive(false);

            OnChangeLanguage();
        }
    }
}
