namespace Utils.ADS
{
    /// <summary>
    /// An ad network AdsManager can show ads from; a lower priority is tried first.
    /// </summary>
    public interface IAdNetwork
    {
        string Name { get; }

        int GetPriority();

        void Init();

        bool IsReady(EPlaceType place);

        bool Show(EPlaceType place);
    }
}
