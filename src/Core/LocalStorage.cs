using UnityEngine;

namespace Core
{
    /// <summary>
    /// The player's local choices: hat, parachute and mech. Loaded from PlayerPrefs on first use;
    /// Save writes them back.
    /// </summary>
    public class LocalStorage
    {
        /// <summary>
        /// Custom item ids the code names.
        /// </summary>
        public enum ECustomItemId
        {
            WINTER_HAT = 5,
        }

        private static LocalStorage s_instance = null;

        /// <summary>
        /// -1 means no hat.
        /// </summary>
        public int m_hatId;
        public int m_parachuteId;
        public int m_selectedMech;

        public static LocalStorage Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new LocalStorage();
                    s_instance.m_hatId = PlayerPrefs.GetInt("LocalStorage_hat", -1);
                    s_instance.m_parachuteId = PlayerPrefs.GetInt("LocalStorage_parachute", 0);
                    s_instance.m_selectedMech = PlayerPrefs.GetInt("LocalStorage_mech", 0);
                }
                return s_instance;
            }
        }

        public void Save()
        {
            PlayerPrefs.SetInt("LocalStorage_hat", m_hatId);
            PlayerPrefs.SetInt("LocalStorage_parachute", m_parachuteId);
            PlayerPrefs.SetInt("LocalStorage_mech", m_selectedMech);
            PlayerPrefs.Save();
        }
    }
}
