namespace UnityEngine.Analytics.Experimental
{
    /// <summary>
    /// AcquisitionSource is part of Unity Analytics' Monetization capability in Unity 5.2 and up.
    /// It specifies the original source of the item when a player receives a new virtual item.
    /// </summary>
    /// <seealso cref="Analytics.Transaction"/>
    public enum AcquisitionSource
    {
        /// <summary>
        /// Values follow declaration order from None = 0; new members belong at the end so that
        /// existing values keep their numbers.
        /// </summary>
        None,
        Store,
        Earned,
        Promotion,
        Gift,
        RewardedAd,
        TimedReward,
        SocialReward
    }
}
