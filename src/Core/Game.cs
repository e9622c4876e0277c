using System;
using UnityEngine;
using MMO.Client.Unity.World.Rules;

namespace Core
{
    /// <summary>
    /// The running game: what the lobby and the match share. One per run.
    /// </summary>
    public partial class Game
    {
        private static Game s_instance = null;

        /// <summary>
        /// Rules of the match being played; null outside a match.
        /// </summary>
        public GameRules Rules { get; set; }

        /// <summary>
        /// Experience needed for each level id, from level 0 up.
        /// </summary>
        static readonly int[] s_levelsXp = { 0, 100, 300, 600, 1000, 1500, 2200, 3000, 4000, 5500 };

        /// <summary>
        /// Called by ControlSelector with the control scheme the player picked; ControlsPanel listens.
        /// </summary>
        public Action<int> OnChangeControlsMode;

        /// <summary>
        /// The level reached with this much experience: the last one whose threshold it meets.
        /// </summary>
        public static int Xp2LevelId(int iXp)
        {
            int iLevel = 0;
            while (iLevel + 1 < s_levelsXp.Length && iXp >= s_levelsXp[iLevel + 1])
            {
                ++iLevel;
            }
            return iLevel;
        }

        /// <summary>
        /// The string in the current language's table, or the string itself when it is no key.
        /// </summary>
        public string LocalizeString(string strKey)
        {
            return LocalizedText.Translate(strKey);
        }

        /// <summary>
        /// The review build of this version, switched on remotely by "AppleReviewMode_v" + version.
        /// </summary>
        public bool IsAppleReviw()
        {
            return RemoteSettings.GetBool("AppleReviewMode_v" + Application.version);
        }

        public static Game Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new Game();
                }
                return s_instance;
            }
        }
    }
}
