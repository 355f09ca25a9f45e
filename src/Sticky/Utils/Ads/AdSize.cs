namespace Sticky.Utils.Ads
{
	/// <summary>
	/// A banner's size in pixels, or the smart banner that takes the screen's width. Distinct from
	/// GoogleMobileAds.Api.AdSize; AdMobBannerID converts between the two.
	/// </summary>
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize(0, 0, true);

		public readonly int Width;
		public readonly int Height;
		public readonly bool IsSmartBanner;

		public AdSize(int width, int height) : this(width, height, false)
		{
		}

		private AdSize(int width, int height, bool isSmartBanner)
		{
			Width = width;
			Height = height;
			IsSmartBanner = isSmartBanner;
		}
	}
}
