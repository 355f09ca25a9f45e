/*
 * A banner source keyed by ad unit ID. The availability check and ShowBanner reply through
 * callbacks, while HideBanner takes only the ID.
 */
namespace Sticky.Utils.Ads {
	public interface IBannerProvider {
		string ProviderName { get; }

		void CheckIsBannerAvailable(CheckIsBannerAvailableCallback callback, string adUnitID, AdSize adSize, AdPosition adPosition);

		void ShowBanner(BannerShownCallback callback, string adUnitID, AdSize adSize, AdPosition adPosition);

		void HideBanner(string adUnitID);
	}
}
