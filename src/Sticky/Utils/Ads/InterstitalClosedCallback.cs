namespace Sticky.Utils.Ads
{
	/// <summary>
	/// Reports how an interstitial ended: finished, ad available, clicked, rewarded, and which
	/// provider served it.
	/// </summary>
	public delegate void InterstitialClosedCallback(bool finished, bool wasAdAvailable, bool wasClicked, bool wasRewardedAd, IInterstitialProvider provider);
}
