namespace Sticky.Utils.Downloads
{
	/// <summary>
	/// Downloads the pictures of rewards, such as the items in feed posts about them.
	/// </summary>
	public class RewardImageDownloadService : ImageDownloadService
	{
	}
}
