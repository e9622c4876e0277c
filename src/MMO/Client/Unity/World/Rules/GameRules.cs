using LevelObjects;
using UI.Battle;
using UnityEngine;

namespace MMO.Client.Unity.World.Rules
{
    /// <summary>
    /// The rules of the match being played. Objects spawned during the match live under it.
    /// It is part of the map; it services the match connection every frame.
    /// </summary>
    public class GameRules : MonoBehaviour
    {
        public Player m_playerPref;
        public GameFinalDlg m_finalDlg;

        public Player LocalPlayer { get; set; }

        void Awake()
        {
            Core.Game.Instance.Rules = this;
        }

        void Update()
        {
            if (Core.Game.Instance.NetGame != null)
                Core.Game.Instance.NetGame.Service();
        }
    }
}
