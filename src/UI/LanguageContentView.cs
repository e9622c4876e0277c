using System;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// The view ButtonSelectLanguage shows while its language is the current one.
    /// </summary>
    [Serializable]
    public class LanguageContentView
    {
        public ELanguage m_eName;
        public Transform m_view;
    }
}
