/*
 * Track types passed as the second argument to StatLogger.Log, and most trackers here log each
 * event under both a session type and a total type.
 */
namespace Game {
	public class TrackTypeConstants {
		public const string ITEMS_WORN = "ItemsWorn";
		public const string TOTAL_KISSES_RECEIVED = "TotalKissesReceived";
		public const string TOTAL_SCORE_TYPE = "TotalScoreType";
		public const string SESSION_BOOSTS_ACTIVATED = "SessionBoostActivated";
		public const string SESSION_KISSES_RECEIVED = "SessionKissesReceived";
		public const string SESSION_SCORE_TYPE = "SessionScoreType";
		public const string SESSION_HEIGHT_REACHED_TYPE = "SessionHeightReachedType";
		public const string SESSION_TYPE_OF_ENEMIES_KILLED = "SessionEnemyTypesKilled";
	}
}
