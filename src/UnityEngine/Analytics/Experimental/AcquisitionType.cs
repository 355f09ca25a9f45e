namespace UnityEngine.Analytics.Experimental
{
    /// <summary>
    /// AcquisitionType is part of UnityAnalytics' Monetization capability in Unity 5.2 and up.
    /// It specifies whether the virtual item received by the player is in the soft or hard in-game currency.
    /// Note that this is semantic, and does not nccessarily mean the item was acquired by purchasing with real-world currency.
    /// The Transaction parameter TransactionInfo.type is used to determine whether the virtual currency spent by the player is soft of hard.
    /// </summary>
    /// <seealso cref="Analytics.Transaction"/>
    /// <seealso cref="TransactionInfo.type"/>
    public enum AcquisitionType
    {
        /// <summary>
        /// Soft is 0 and Premium is 1, the same as StoreType; inserting a member would shift the
        /// later values.
        /// </summary>
        Soft,
        Premium
    }
}
