namespace Utils.ADS
{
    /// <summary>
    /// Kind of ad place a network is asked to fill.
    /// </summary>
    public enum EPlaceType
    {
        VIDEO_ADS
    }
}
