namespace Sticky.Utils.Ads
{
	/// <summary>
	/// Tells the caller of ShowBanner whether the banner was actually shown.
	/// </summary>
	public delegate void BannerShownCallback(bool shown);
}
