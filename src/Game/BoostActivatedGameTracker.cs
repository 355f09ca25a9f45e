/*
 * Counts each boost activation through the shared StatLogger, adding one per event under a general
 * id and again under the boost type's enum name.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;

namespace Game {
	public class BoostActivatedGameTracker : TrackGameEvent<BoostActivatedEvent> {
		public BoostActivatedGameTracker(GlobalEvents globalEvents, StatLogger statLogger) : base(globalEvents, statLogger) { }
		protected override void ProcessEvent(BoostActivatedEvent trackedEvent) {
			// Coin multiplier boosts are left out of the shared BOOST_ACITVATED counts, but the
			// per-type logging below still counts them.
			if(trackedEvent.BoostType != BoostType.COIN_MULTIPLIER) {
				statLogger.Log(TrackIdConstants.BOOST_ACITVATED, TrackTypeConstants.TOTAL_SCORE_TYPE, 1, false);
				statLogger.Log(TrackIdConstants.BOOST_ACITVATED, TrackTypeConstants.SESSION_SCORE_TYPE, 1, false);
			}

			statLogger.Log(trackedEvent.BoostType.ToString(), TrackTypeConstants.TOTAL_SCORE_TYPE, 1, false);
			statLogger.Log(trackedEvent.BoostType.ToString(), TrackTypeConstants.SESSION_BOOSTS_ACTIVATED, 1, false);
		}
	}
}
