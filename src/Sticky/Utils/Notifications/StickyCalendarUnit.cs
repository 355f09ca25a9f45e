namespace Sticky.Utils.Notifications
{
	/// <summary>
	/// The interval at which a local notification repeats; None means it shows once.
	/// </summary>
	public enum StickyCalendarUnit
	{
		None
	}
}
