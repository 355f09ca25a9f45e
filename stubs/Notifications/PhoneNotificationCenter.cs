// Stand-in for the phone's notification centre; compiled into the game's assembly. It logs what is
// scheduled and cancelled.
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Notifications
{
	/// <summary>
	/// Stand-in for the phone's notification centre: it keeps the notifications scheduled with it
	/// and shows none. Asked for the permission to notify, it answers as a phone whose player
	/// allows it (a test's own call may set PlayerAllows otherwise; a refusal is final, as "don't
	/// ask again"). The request and its answer are kept across starts, as the phone keeps them
	/// (here in PlayerPrefs).
	/// </summary>
	public class PhoneNotificationCenter
	{
		private const string REQUESTED_KEY = "Phone.NotificationPermissionRequested";
		private const string GRANTED_KEY = "Phone.NotificationPermissionGranted";
		private const string DONT_ASK_AGAIN_KEY = "Phone.NotificationDontAskAgain";

		/// <summary>
		/// What the player answers when asked.
		/// </summary>
		public static bool PlayerAllows = true;

		public readonly List<StickyLocalNotification> Scheduled = new List<StickyLocalNotification>();

		public bool PermissionGranted { get { return PlayerPrefs.GetInt(GRANTED_KEY, 0) == 1; } }

		public bool PermissionRequested { get { return PlayerPrefs.GetInt(REQUESTED_KEY, 0) == 1; } }

		public bool DontAskAgain { get { return PlayerPrefs.GetInt(DONT_ASK_AGAIN_KEY, 0) == 1; } }

		public void Schedule(StickyLocalNotification notification)
		{
			Scheduled.Add(notification);
			Debug.Log("[Phone] Scheduled " + notification.LocalNotificationType + " (" + notification.CustomID + ") for " + notification.FireDate + ": " + notification.Title.Value + " / " + notification.Message.Value);
		}

		public void Cancel(StickyLocalNotification notification)
		{
			if (Scheduled.Remove(notification))
			{
				Debug.Log("[Phone] Cancelled " + notification.LocalNotificationType + " (" + notification.CustomID + ") for " + notification.FireDate);
			}
		}

		/// <summary>
		/// Asks the player, once; a later request keeps the first answer.
		/// </summary>
		public void RequestPermission()
		{
			if (PermissionRequested)
			{
				return;
			}
			PlayerPrefs.SetInt(REQUESTED_KEY, 1);
			PlayerPrefs.SetInt(GRANTED_KEY, PlayerAllows ? 1 : 0);
			PlayerPrefs.SetInt(DONT_ASK_AGAIN_KEY, PlayerAllows ? 0 : 1);
			Debug.Log("[Phone] The permission to notify was asked for: " + (PlayerAllows ? "allowed" : "refused"));
		}
	}
}
