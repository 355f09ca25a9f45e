using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Notifications
{
	/// <summary>
	/// The settings of each kind of notification (an asset).
	/// </summary>
	public class LocalNotificationSettingsLibrary : ScriptableObject, IService
	{
		[SerializeField]
		private LocalNotificationSettings[] settings = new LocalNotificationSettings[0];

		/// <summary>
		/// Null for a kind that has no settings.
		/// </summary>
		public LocalNotificationSettings GetSettings(string localNotificationType)
		{
			return System.Array.Find(settings, setting => setting.LocalNotificationType == localNotificationType);
		}
	}
}
