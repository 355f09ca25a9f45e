namespace Game
{
    /// <summary>
    /// Why the player is in the store: set before it opens and sent with its analytics events.
    /// </summary>
    public enum CurrencyPurchaseContext
    {
        NONE,
        GACHAPON_ENTRY_FEE
    }
}
