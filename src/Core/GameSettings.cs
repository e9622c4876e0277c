namespace Core
{
    /// <summary>
    /// Where the game's servers are, and the keys its settings are kept under.
    /// </summary>
    public class GameSettings
    {
        public const string PlayerPrefs_ControlId = "control_id";

        public string ServerAddress = "localhost";
        public string ApplicationName = "MMO";
    }
}
