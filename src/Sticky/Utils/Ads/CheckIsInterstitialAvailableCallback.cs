namespace Sticky.Utils.Ads
{
    /// <summary>
    /// Answers an interstitial availability check and names the provider that answered.
    /// </summary>
    public delegate void CheckIsInterstitialAvailableCallback(bool available, IInterstitialProvider provider);
}
