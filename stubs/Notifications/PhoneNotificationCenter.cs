// Stand-in for the phone's notification centre; compiled into the game's assembly.
using System.Collections.Generic;

namespace Sticky.Utils.Notifications
{
	/// <summary>
	/// Stand-in for the phone's notification centre: it keeps the notifications scheduled with it
	/// and shows none. The player has neither been asked for the permission to notify nor given it.
	/// </summary>
	public class PhoneNotificationCenter
	{
		public readonly List<StickyLocalNotification> Scheduled = new List<StickyLocalNotification>();

		public bool PermissionGranted { get { return false; } }

		public bool PermissionRequested { get { return false; } }

		public bool DontAskAgain { get { return false; } }
	}
}
