using System;
using UnityEngine;
using MMO.Client.Unity.Reseption;

namespace Reseption
{
    /// <summary>
    /// Keeps the reception session (Rc) across scenes and hands it the server's answers each frame.
    /// </summary>
    public class RcClient : MonoBehaviour
    {
        public static RcClient Instance { get; private set; }

        public Rc Rc { get; private set; }

        void Awake()
        {
            Instance = this;
            Rc = new Rc();
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Logs strUserName in on the server the game settings name.
        /// </summary>
        public void Connect(string strUserName, Action onLoggedIn)
        {
            Rc.Connect(new Core.GameSettings().ServerAddress, strUserName, onLoggedIn);
        }

        void Update()
        {
            Rc.Service();
        }
    }
}
