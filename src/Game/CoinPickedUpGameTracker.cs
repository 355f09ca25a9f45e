/*
 * Adds the amount carried by each coin event to the COINS_PICKED_UP stat under both the total and
 * session track types, so a pickup worth 5 raises each by 5.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using UnityEngine;

namespace Game {
	public class CoinPickedUpGameTracker : TrackGameEvent<CoinPickedUpEvent> {
		public CoinPickedUpGameTracker(GlobalEvents globalEvents, StatLogger statLogger) : base(globalEvents, statLogger) {
		}
		protected override void ProcessEvent(CoinPickedUpEvent trackedEvent) {
			statLogger.Log(TrackIdConstants.COINS_PICKED_UP, TrackTypeConstants.TOTAL_SCORE_TYPE, trackedEvent.Amount, false);
			statLogger.Log(TrackIdConstants.COINS_PICKED_UP, TrackTypeConstants.SESSION_SCORE_TYPE, trackedEvent.Amount, false);
		}
	}
}
