namespace MMO.Client.Unity.World.Rules
{
    /// <summary>
    /// One player's line of the match's team list.
    /// </summary>
    public class PlayerInfo
    {
        public string Name { get; set; }
        public int Kills { get; set; }
        public int Deads { get; set; }
        public int Golds { get; set; }
        public int Xp { get; set; }
    }
}
