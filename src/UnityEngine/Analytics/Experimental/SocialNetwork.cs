namespace UnityEngine.Analytics.Experimental
{
    /// <summary>
    /// SocialNetwork specifies the social network service through which you want to share or otherwise interact.
    /// Use SocialNetwork as a parameter in the Unity Analytics Social SDK's <see cref="Analytics.SharingEvent"/> and <see cref="Analytics.SharingErrorEvent"/> methods.
    /// </summary>
    public enum SocialNetwork {
        /// <summary>
        /// Implicit values run from None = 0 to OK_ru = 11; new members belong at the end.
        /// </summary>
        None,
        Facebook,
        Twitter,
        Instagram,
        GooglePlus,
        Pinterest,
        WeChat,
        Weibo,
        QQ,
        Zhihu,
        VK,
        OK_ru
    }
}
