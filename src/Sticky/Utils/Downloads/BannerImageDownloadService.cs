namespace Sticky.Utils.Downloads
{
	/// <summary>
	/// Downloads the banner pictures of feed posts.
	/// </summary>
	public class BannerImageDownloadService : ImageDownloadService
	{
	}
}
