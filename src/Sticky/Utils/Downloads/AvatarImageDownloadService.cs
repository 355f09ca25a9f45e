using UnityEngine.UI;

namespace Sticky.Utils.Downloads
{
	/// <summary>
	/// Downloads the players' avatars.
	/// </summary>
	public class AvatarImageDownloadService : ImageDownloadService
	{
		public void LoadAvatar(Image image, string url)
		{
			LoadImage(image, url);
		}
	}
}
