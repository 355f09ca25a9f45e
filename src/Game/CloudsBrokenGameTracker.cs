/*
 * Adds one to the CLOUDS_BROKEN stat under both the session and the total track type for every
 * broken-cloud event this tracker processes.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;

namespace Game {
	public class CloudsBrokenGameTracker : TrackGameEvent<CloudBrokenevent> {
		public CloudsBrokenGameTracker(GlobalEvents globalEvents, StatLogger statLogger) : base(globalEvents, statLogger) { }
		protected override void ProcessEvent(CloudBrokenevent trackedEvent) {
			statLogger.Log(TrackIdConstants.CLOUDS_BROKEN, TrackTypeConstants.SESSION_SCORE_TYPE, 1, false);
			statLogger.Log(TrackIdConstants.CLOUDS_BROKEN, TrackTypeConstants.TOTAL_SCORE_TYPE, 1, false);

		}
	}
}
