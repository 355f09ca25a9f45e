namespace UnityEngine.Analytics.Experimental
{
    /// <summary>
    /// StoreType is part of Unity Analytics' Monetization capability in Unity 5.2 and up.
    /// It specifies whether the virtual currency spent by the player is in the soft or hard in-game currency.
    /// Note that this is semantic, and does not nccessarily mean the item was acquired by purchasing with real-world currency.
    /// </summary>
    /// <seealso cref="Analytics.Transaction"/>
    /// <seealso cref="TransactionInfo.type"/>
    public enum StoreType
    {
        /// <summary>
        /// This has the same layout as AcquisitionType, with Soft 0 and Premium 1; a cast between
        /// the two holds only while both keep it.
        /// </summary>
        Soft,
        Premium
    }
}
