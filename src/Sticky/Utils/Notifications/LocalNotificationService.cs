using System;
using System.Collections.Generic;
using Sticky.Utils.Services;

namespace Sticky.Utils.Notifications
{
	/// <summary>
	/// Schedules the game's notifications with the phone's notification centre and answers what is
	/// scheduled there and what the player allows.
	/// </summary>
	public class LocalNotificationService : IService
	{
		private readonly PhoneNotificationCenter notificationCenter = new PhoneNotificationCenter();

		public bool NativePermissionGranted { get { return notificationCenter.PermissionGranted; } }

		public bool NativePermissionRequested { get { return notificationCenter.PermissionRequested; } }

		public bool DontAskAgain { get { return notificationCenter.DontAskAgain; } }

		public IEnumerable<StickyLocalNotification> ScheduledNotifications { get { return notificationCenter.Scheduled; } }

		/// <summary>
		/// A time from 10 PM on moves to 8 AM the next day, so no notification wakes the player.
		/// </summary>
		public static DateTime SetTo8AMIfPast10PM(DateTime time)
		{
			return time.Hour >= 22 ? time.Date.AddDays(1).AddHours(8) : time;
		}

		/// <summary>
		/// The scheduled notification of this type, time and custom ID, else a new one (not scheduled
		/// yet). The badge, action, sound and user info have no use here.
		/// </summary>
		public StickyLocalNotification GetOrCreateLocalNotification(string localNotificationType, DateTime fireDate, string customID, StickyCalendarUnit repeatInterval, int badgeNumber, bool hasAction, string soundName, Dictionary<string, string> userInfo, StringItem title, StringItem message)
		{
			return notificationCenter.Scheduled.Find(notification => notification.LocalNotificationType == localNotificationType && notification.FireDate == fireDate && notification.CustomID == customID)
				?? new StickyLocalNotification(localNotificationType, fireDate, customID, repeatInterval, title, message);
		}

		public void Schedule(StickyLocalNotification notification)
		{
			if (!notificationCenter.Scheduled.Contains(notification))
			{
				notificationCenter.Schedule(notification);
			}
		}

		public void Cancel(StickyLocalNotification notification)
		{
			notificationCenter.Cancel(notification);
		}

		/// <summary>
		/// Asks the phone for the permission to notify; the phone asks the player once and keeps the answer.
		/// </summary>
		public void RequestNativePermission()
		{
			notificationCenter.RequestPermission();
		}

		/// <summary>
		/// Cancels every notification, or those of the type; a custom ID narrows it to that one.
		/// </summary>
		public void CancelAll(string localNotificationType = null, string customID = null)
		{
			foreach (StickyLocalNotification notification in notificationCenter.Scheduled.FindAll(notification => (string.IsNullOrEmpty(localNotificationType) || notification.LocalNotificationType == localNotificationType) && (string.IsNullOrEmpty(customID) || notification.CustomID == customID)))
			{
				notificationCenter.Cancel(notification);
			}
		}

		public bool IsScheduled(string localNotificationType, DateTime fireDate)
		{
			return notificationCenter.Scheduled.Exists(notification => notification.LocalNotificationType == localNotificationType && notification.FireDate == fireDate);
		}
	}
}
