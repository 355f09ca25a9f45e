using System;

namespace Sticky.Utils
{
	/// <summary>
	/// Unix timestamps (seconds since 1970-01-01 UTC, as doubles) to and from DateTime. The DateTime's
	/// Kind is not looked at: its value is taken as UTC.
	/// </summary>
	public static class DateTimeExtensions
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// The current UTC time, read afresh on each access.
		/// </summary>
		public static DateTime UTCNowCached
		{
			get { return DateTime.UtcNow; }
		}

		/// <summary>
		/// To the nearest millisecond, so a date of whole milliseconds (as the server gives) comes back as it was
		/// saved: a double of seconds does not hold every tick.
		/// </summary>
		public static DateTime UnixTimeStampToDateTime(this double timeStamp)
		{
			return Epoch.AddMilliseconds(System.Math.Round(timeStamp * 1000d));
		}

		public static double DateTimeToUnixTimeStamp(this DateTime dateTime)
		{
			return (dateTime - Epoch).TotalSeconds;
		}
	}
}
