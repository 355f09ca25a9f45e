/*
 * Adds one to the HELMET_COLLECTED stat under both the session and total track types for each
 * helmet-collected event this tracker processes.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;

namespace Game {
	public class HelmetsCollectedGameTracker : TrackGameEvent<HelmetCollectedEvent> {
		public HelmetsCollectedGameTracker(GlobalEvents globalEvents, StatLogger statLogger) : base(globalEvents, statLogger) { }
		protected override void ProcessEvent(HelmetCollectedEvent trackedEvent) {
			statLogger.Log(TrackIdConstants.HELMET_COLLECTED, TrackTypeConstants.SESSION_SCORE_TYPE, 1, false);
			statLogger.Log(TrackIdConstants.HELMET_COLLECTED, TrackTypeConstants.TOTAL_SCORE_TYPE, 1, false);
		}
	}
}
