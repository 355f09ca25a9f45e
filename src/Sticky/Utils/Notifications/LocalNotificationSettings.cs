using System;
using UnityEngine;

namespace Sticky.Utils.Notifications
{
	/// <summary>
	/// The texts of a kind of notification; their parameters are filled in when one is scheduled.
	/// </summary>
	[Serializable]
	public class LocalNotificationSettings
	{
		[SerializeField]
		private string localNotificationType;
		[SerializeField]
		private SerializedString title;
		[SerializeField]
		private SerializedString message;

		public string LocalNotificationType { get { return localNotificationType; } }
		public SerializedString Title { get { return title; } }
		public SerializedString Message { get { return message; } }
	}
}
