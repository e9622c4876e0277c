namespace UI
{
    /// <summary>
    /// Which page of the lobby screen is open.
    /// </summary>
    public enum EGarageScreenState
    {
        eMAIN,
        eGARAGE,
        eCASTOMIZE,
    }

    /// <summary>
    /// Which of the lobby's start, ready and not ready buttons shows; MEMBERS_NOT_READY shows none.
    /// </summary>
    public enum StartButtonsState
    {
        START,
        READY,
        NOT_READY,
        MEMBERS_NOT_READY,
    }

    /// <summary>
    /// What a promo banner offers; only BUY_TANK leads somewhere, to the garage.
    /// </summary>
    public enum EBannerType
    {
        BUY_TANK,
        NEWS,
    }

    /// <summary>
    /// The starter pack shows in the account's first day, a sale pack from the second to the third.
    /// </summary>
    public enum ESalePackType
    {
        STARTER_PACK,
        SALE_PACK,
    }
}
