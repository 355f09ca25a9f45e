namespace Sticky.Utils.Ads
{
	/// <summary>
	/// An interstitial source keyed by zone ID, whose availability check and show call both reply
	/// through callbacks.
	/// </summary>
	public interface IInterstitialProvider {
		string ProviderName { get; }

		void CheckIsInterstitialAvailable(CheckIsInterstitialAvailableCallback callback, string zoneID);

		void ShowInterstitial(InterstitialClosedCallback callback, string zoneID);
	}
}
