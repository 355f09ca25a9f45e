using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using UnityEngine;

namespace Game {
	/// <summary>
	/// Keeps the best height for the session and overall, plus the play time at which each new
	/// session height was reached.
	/// </summary>
	public class HeightReachedGameTracker : TrackGameEvent<HeightReachedEvent> {
		GameService gameService;

		public HeightReachedGameTracker(GlobalEvents globalEvents, StatLogger statLogger) : base(globalEvents, statLogger) {
			gameService = GlobalServiceLocator.Instance.Get<GameService>();
		}
		protected override void ProcessEvent(HeightReachedEvent trackedEvent) {
			int height = trackedEvent.HeightReached;
			// The stored float is rounded before comparing; only a strictly greater height
			// replaces it.
			int currentClosestToTopTotal = Mathf.RoundToInt(statLogger.GetStat(TrackIdConstants.HIGHEST_PLATFORM_REACHED, TrackTypeConstants.TOTAL_SCORE_TYPE));

			//We only want to track the highest platform the player has ever made it to.
			if(height > currentClosestToTopTotal) {
				statLogger.Log(TrackIdConstants.HIGHEST_PLATFORM_REACHED, TrackTypeConstants.TOTAL_SCORE_TYPE, height, true);
			}

			int currentClosestToTopSession = Mathf.RoundToInt(statLogger.GetStat(TrackIdConstants.HEIGHT_REACHED, TrackTypeConstants.SESSION_SCORE_TYPE));
			if(height > currentClosestToTopSession) { // Same for SESSION_SCORE_TYPE; use for things like 'Reach highest level in X seconds, upgraded sessions'
				
				// Record the play time at which this height was reached.
				statLogger.Log(height.ToString(), TrackTypeConstants.SESSION_HEIGHT_REACHED_TYPE, Mathf.RoundToInt(gameService.TimePlayed), true);

				statLogger.Log(TrackIdConstants.HEIGHT_REACHED, TrackTypeConstants.SESSION_SCORE_TYPE, height, true);
			}
		}
		public override void StartListening() {
			base.StartListening();
		}
		public override void StopListening() {
			base.StopListening();

			// At the end of a session the session's best height is added to the lifetime
			// HEIGHT_REACHED total.
			float height = statLogger.GetStat(TrackIdConstants.HEIGHT_REACHED, TrackTypeConstants.SESSION_SCORE_TYPE);
			statLogger.Log(TrackIdConstants.HEIGHT_REACHED, TrackTypeConstants.TOTAL_SCORE_TYPE, height, false);

		}

	}
}
