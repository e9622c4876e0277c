using UnityEngine;
using MMO.Client.Unity.World.Rules;

namespace Core
{
    /// <summary>
    /// The running game: what the lobby and the match share. One per run.
    /// </summary>
    public class Game
    {
        private static Game s_instance = null;

        /// <summary>
        /// Rules of the match being played; null outside a match.
        /// </summary>
        public GameRules Rules { get; set; }

        static Game()
        {
            Engine.Resetting += () => s_instance = null;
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
