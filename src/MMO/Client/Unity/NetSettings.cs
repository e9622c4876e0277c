namespace MMO.Client.Unity
{
    public static class NetSettings
    {
        /// <summary>
        /// True for a match played without the reception server (the review build).
        /// </summary>
        public static bool IsLocalGame;
    }
}
