/*
 * Rename dialog. OK checks the text locally, locks the controls behind a waiting indicator and
 * sends the new name to the server. Any reply resets the dialog through OnEnable. Code 0 stores
 * the name on the client and tells the owner screen to refresh and close the dialog, while codes 1
 * and 2 show the matching error.
 */
using MMO.Client.Unity.Operations;
using UnityEngine;
using UnityEngine.UI;
using Reseption;
using MMO.Common;

namespace UI
{
    public class ChangeNameDlg : MonoBehaviour
    {
        public Text m_errorInvalidName;
        public Text m_errorInvalidSym;
        public Text m_errorMinSym;
        public InputField m_input;
        public Button m_buttonOk;
        public Button m_buttonCancel;
        public Transform m_waiting;

        public SelectCharacterScreen m_owner;

        public Transform m_noPriceText;

        public Transform m_buyMoneyDlg;

        string m_name;

        public void OnPressOk()
        {
            // A name rejected locally shows the invalid-symbol text, also when it is empty or too
            // long.
            if ( PreprocessText(m_input.text) )
            {
                m_buttonOk.gameObject.SetActive(false);
                m_buttonCancel.gameObject.SetActive(false);
                m_input.interactable = false;
                m_waiting.gameObject.SetActive(true);
                // Kept so that a successful reply applies the name exactly as it was sent.
                m_name = m_input.text;
                Cl2Rc_TryChangeName.SendRequest(RcClient.Instance.Rc, m_input.text, OnTryChangeNameResult);
            }
            else
            {
                m_errorInvalidName.gameObject.SetActive(false);
                m_errorInvalidSym.gameObject.SetActive(true);
            }
        }

        void OnTryChangeNameResult(IOperationHandler handler, EOpRet opRet)
        {
            // Restores the buttons and input before any outcome so the user can retry; error codes
            // other than 0, 1 and 2 leave both errors hidden.
            OnEnable();
            // A failed or unanswered request carries no response, so it only resets the dialog.
            if (opRet != EOpRet.Ok)
            {
                return;
            }

            var op = handler as Cl2Rc_TryChangeName.Handler;
            switch (op.Response.m_iErrorCode)
            {
                case 0:
                    {
                        RcClient.Instance.Rc.UserName = m_name;
                        m_owner.OnChangePlayerName();
                        m_owner.OnCloseChangeNameDlg();
                    }
                    break;
                case 1:
                    {
                        m_errorInvalidName.gameObject.SetActive(false);
                        m_errorInvalidSym.gameObject.SetActive(true);
                    }
                    break;
                case 2:
                    {
                        m_errorInvalidName.gameObject.SetActive(true);
                        m_errorInvalidSym.gameObject.SetActive(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Accepts 1 to 12 characters with none of the listed quotes, slashes, NUL, comma, dot or
        /// bar. Example: "Tank.One" fails on the dot, while "Tank_One" passes.
        /// </summary>
        bool PreprocessText(string strName)
        {
            if (strName == string.Empty)
            {
                return false;
            }

            if (strName.Length > 12)
            {
                return false;
            }

            foreach (char c in strName)
            {
                switch (c)
                {
                    case '\'':
                        return false;
                    case '\0':
                        return false;
                    case '\\':
                        return false;
                    case '/':
                        return false;
                    case '\"':
                        return false;
                    case '`':
                        return false;
                    case ',':
                        return false;
                    case '.':
                        return false;
                    case '|':
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the dialog to its editable state with both errors hidden; it also runs after
        /// every server reply.
        /// </summary>
        void OnEnable()
        {
            m_noPriceText.gameObject.SetActive(true);

            m_errorInvalidName.gameObject.SetActive(false);
            m_errorInvalidSym.gameObject.SetActive(false);
            m_input.gameObject.SetActive(true);
            m_buttonOk.gameObject.SetActive(true);
            m_buttonCancel.gameObject.SetActive(true);
            m_waiting.gameObject.SetActive(false);
            m_input.interactable = true;
        }
    }
}
