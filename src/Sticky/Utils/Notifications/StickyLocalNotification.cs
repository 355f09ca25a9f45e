using System;

namespace Sticky.Utils.Notifications
{
	/// <summary>
	/// A notification the phone shows at FireDate (local time), of a LocalNotificationType; CustomID
	/// tells apart those of one type (a leaderboard's ID).
	/// </summary>
	public class StickyLocalNotification
	{
		public readonly string LocalNotificationType;
		public readonly DateTime FireDate;
		public readonly string CustomID;
		public readonly StickyCalendarUnit RepeatInterval;
		public readonly StringItem Title;
		public readonly StringItem Message;

		public StickyLocalNotification(string localNotificationType, DateTime fireDate, string customID, StickyCalendarUnit repeatInterval, StringItem title, StringItem message)
		{
			LocalNotificationType = localNotificationType;
			FireDate = fireDate;
			CustomID = customID;
			RepeatInterval = repeatInterval;
			Title = title;
			Message = message;
		}
	}
}
