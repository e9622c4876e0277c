namespace MMO.Common.World.Rules
{
    /// <summary>
    /// Names of the properties of the Domination rules, as the server sets them and the client reads
    /// them: the two team scores, the score that ends the match, and the zone (centre and radius of
    /// the current circle and of the circle it shrinks to).
    /// </summary>
    public static class Domination
    {
        public const string ScoreTeam1 = "ScoreTeam1";
        public const string ScoreTeam2 = "ScoreTeam2";
        public const string MaxScore = "MaxScore";
        public const string ZoneCenterX = "ZoneCenterX";
        public const string ZoneCenterY = "ZoneCenterY";
        public const string ZoneRadius = "ZoneRadius";
        public const string ZoneTargetCenterX = "ZoneTargetCenterX";
        public const string ZoneTargetCenterY = "ZoneTargetCenterY";
        public const string ZoneTargetRadius = "ZoneTargetRadius";
    }
}
