namespace Sticky.Utils.Ads
{
	/// <summary>
	/// Answers a banner availability check and names the provider that answered.
	/// </summary>
	public delegate void CheckIsBannerAvailableCallback(bool available, IBannerProvider provider);
}
