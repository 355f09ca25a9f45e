/*
 * Adds one to the PLATFORMS_BROKEN stat under both the session and total track types for each
 * platform-broken event this tracker processes.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;

namespace Game {
	public class PlatformsBrokenGameTracker : TrackGameEvent<PlatformBrokenevent> {
		public PlatformsBrokenGameTracker(GlobalEvents globalEvents, StatLogger statLogger) : base(globalEvents, statLogger) { }
		protected override void ProcessEvent(PlatformBrokenevent trackedEvent) {
			statLogger.Log(TrackIdConstants.PLATFORMS_BROKEN, TrackTypeConstants.SESSION_SCORE_TYPE, 1, false);
			statLogger.Log(TrackIdConstants.PLATFORMS_BROKEN, TrackTypeConstants.TOTAL_SCORE_TYPE, 1, false);

		}
	}
}
