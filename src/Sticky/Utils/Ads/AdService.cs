using System.Collections.Generic;
using Sticky.Utils.Services;

namespace Sticky.Utils.Ads
{
	/// <summary>
	/// Asks its interstitial providers in turn for an ad of a zone, and shows banners through its
	/// banner provider, keeping which zones have a banner showing.
	/// </summary>
	public class AdService : IService
	{
		private readonly List<IInterstitialProvider> interstitialProviders;
		private readonly IBannerProvider bannerProvider;
		private readonly HashSet<string> bannersShowing = new HashSet<string>();

		public AdService(List<IInterstitialProvider> interstitialProviders, IBannerProvider bannerProvider)
		{
			this.interstitialProviders = interstitialProviders;
			this.bannerProvider = bannerProvider;
		}

		/// <summary>
		/// The callback hears the first provider that has an ad for the zone, or false and no
		/// provider once every one has said no.
		/// </summary>
		public void CheckIsInterstitialAvailable(CheckIsInterstitialAvailableCallback callback, string zoneID)
		{
			CheckProvider(0, callback, zoneID);
		}

		/// <summary>
		/// Shows the ad of the first provider that has one; without one the callback hears that no
		/// ad was available.
		/// </summary>
		public void ShowInterstitial(InterstitialClosedCallback callback, string zoneID)
		{
			CheckIsInterstitialAvailable(delegate (bool available, IInterstitialProvider provider) {
				if (available)
				{
					provider.ShowInterstitial(callback, zoneID);
				}
				else
				{
					callback(false, false, false, false, null);
				}
			}, zoneID);
		}

		public void ShowBanner(BannerShownCallback callback, string zoneID, AdSize adSize, AdPosition adPosition)
		{
			bannerProvider.ShowBanner(delegate (bool shown) {
				if (shown)
				{
					bannersShowing.Add(zoneID);
				}
				callback(shown);
			}, zoneID, adSize, adPosition);
		}

		public void HideBanner(string zoneID)
		{
			bannersShowing.Remove(zoneID);
			bannerProvider.HideBanner(zoneID);
		}

		public bool CheckIsBannerShowing(string zoneID)
		{
			return bannersShowing.Contains(zoneID);
		}

		private void CheckProvider(int index, CheckIsInterstitialAvailableCallback callback, string zoneID)
		{
			if (index >= interstitialProviders.Count)
			{
				callback(false, null);
				return;
			}

			interstitialProviders[index].CheckIsInterstitialAvailable(delegate (bool available, IInterstitialProvider provider) {
				if (available)
				{
					callback(true, provider);
				}
				else
				{
					CheckProvider(index + 1, callback, zoneID);
				}
			}, zoneID);
		}
	}
}
