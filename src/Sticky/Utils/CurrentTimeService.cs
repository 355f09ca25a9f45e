using System;
using Sticky.Utils.Services;

namespace Sticky.Utils
{
	/// <summary>
	/// The current time, as a service.
	/// </summary>
	public class CurrentTimeService : IService
	{
		public DateTime UTCNow
		{
			get { return DateTime.UtcNow; }
		}
	}
}
