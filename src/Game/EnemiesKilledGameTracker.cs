using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using UnityEngine;

namespace Game {
	/// <summary>
	/// Each kill adds 1 to the total and session counts and to a per-enemy-type session count.
	/// </summary>
	public class EnemiesKilledGameTracker : TrackGameEvent<EnemyKilledEvent> {
		public EnemiesKilledGameTracker(GlobalEvents globalEvents, StatLogger statLogger) : base(globalEvents, statLogger) {
		}
		protected override void ProcessEvent(EnemyKilledEvent trackedEvent) {
			// Tracks enemies killed based on total (lifetime) enemies killed. This is useful for 'collect X enemies' missions, for example.
			statLogger.Log(TrackIdConstants.ENEMIES_KILLED, TrackTypeConstants.TOTAL_SCORE_TYPE, 1, false);
			// Tracks enemies killed for the session. This is important for objectives that track enemies killed, such as the 'reach highest level in X seconds' tourney.
			statLogger.Log(TrackIdConstants.ENEMIES_KILLED, TrackTypeConstants.SESSION_SCORE_TYPE, 1, false);
			// Tracks which types of enemies that are killed.
			statLogger.Log(trackedEvent.KilledType.ToString(),TrackTypeConstants.SESSION_TYPE_OF_ENEMIES_KILLED,1,false);
		}
	}
}
