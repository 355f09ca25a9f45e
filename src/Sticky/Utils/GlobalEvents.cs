using Sticky.Utils.Events;
using Sticky.Utils.Services;

namespace Sticky.Utils
{
	/// <summary>
	/// The game-wide event channel, kept by the service locator: any class raises an event here and every
	/// subscriber to the event's type receives it.
	/// </summary>
	public class GlobalEvents : EventDispatcher, IService
	{
		public GlobalEvents() : base("GlobalEvents")
		{
		}
	}
}
