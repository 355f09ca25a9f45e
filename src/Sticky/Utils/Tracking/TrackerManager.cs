using System.Collections.Generic;
using Sticky.Utils.Services;

namespace Sticky.Utils.Tracking
{
	/// <summary>
	/// The trackers that are running, by the id they were registered under.
	/// </summary>
	public class TrackerManager : IService
	{
		private readonly Dictionary<string, ITrackGameEvent> trackers = new Dictionary<string, ITrackGameEvent>();

		public void RegisterTracker(string id, ITrackGameEvent tracker)
		{
			trackers[id] = tracker;
		}

		public void UnregisterTracker(ITrackGameEvent tracker)
		{
			foreach (KeyValuePair<string, ITrackGameEvent> pair in new List<KeyValuePair<string, ITrackGameEvent>>(trackers))
			{
				if (pair.Value == tracker)
				{
					trackers.Remove(pair.Key);
				}
			}
		}
	}
}
