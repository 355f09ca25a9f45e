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

		public static DateTime UnixTimeStampToDateTime(this double timeStamp)
		{
			return Epoch.AddSeconds(timeStamp);
		}

		public static double DateTimeToUnixTimeStamp(this DateTime dateTime)
		{
			return (dateTime - Epoch).TotalSeconds;
		}
	}
}
