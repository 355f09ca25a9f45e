/*
 * Counts kisses per lady: each event adds one under the lady's string form as the stat id, logged
 * for both the session and the total kiss track types.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;

namespace Game {
	public class LadyKissedGameTracker : TrackGameEvent<LadyKissedEvent> {
		public LadyKissedGameTracker(GlobalEvents globalEvents, StatLogger statLogger) : base(globalEvents, statLogger) {
		}
		protected override void ProcessEvent(LadyKissedEvent trackedEvent) {

			statLogger.Log(trackedEvent.Lady.ToString(), TrackTypeConstants.SESSION_KISSES_RECEIVED, 1, false);
			statLogger.Log(trackedEvent.Lady.ToString(), TrackTypeConstants.TOTAL_KISSES_RECEIVED, 1, false);
		}
	}
}
