/*
 * String identifiers for tournament configurations: a default entry, seven objectives each in an
 * Easy and a Hard variant, and NONE. Keeping them as const fields lets callers compare and switch
 * on them without typing the literal strings.
 */
namespace Sticky.Utils.Weave {
	public class TournamentConfigID
	{
		public const string DEFAULT_TOURNAMENT = "DefaultTourney";
		public const string FASTEST_TO_COLLECT_X_COINS_EASY = "FastestToCollectXCoinsEasy";
		public const string FASTEST_TO_COLLECT_X_COINS_HARD = "FastestToCollectXCoinsHard";
		public const string FASTEST_TO_LEVEL_EASY = "FastestToLevelTourneyEasy";
		public const string FASTEST_TO_LEVEL_HARD = "FastestToLevelTourneyHard";
		public const string REACH_HIGHEST_LEVEL_X_SECONDS_EASY = "ReachHighestLevelInXSecondsEasy";
		public const string REACH_HIGHEST_LEVEL_X_SECONDS_HARD = "ReachHighestLevelInXSecondsHard";
		public const string FASTEST_TO_COLLECT_X_HELMET_EASY = "FastestToCollectXHelmetsEasy";
		public const string FASTEST_TO_COLLECT_X_HELMET_HARD = "FastestToCollectXHelmetsHard";
		public const string FASTEST_TO_KILL_X_ENEMIES_EASY = "FastestToKillXEnemiesEasy";
		public const string FASTEST_TO_KILL_X_ENEMIES_HARD = "FastestToKillXEnemiesHard";
		public const string BREAK_MOST_PLATFORMS_EASY = "BreakTheMostPlatformsWithoutDrowningEasy";
		public const string BREAK_MOST_PLATFORMS_HARD = "BreakTheMostPlatformsWithoutDrowningHard";
		public const string FASTEST_TO_BREAK_X_CLOUDS_EASY = "FastestToBreakXCloudsEasy";
		public const string FASTEST_TO_BREAK_X_CLOUDS_HARD = "FastestToBreakXCloudsHard";
		/// <summary>
		/// NONE is an ordinary non-empty string, so it must be compared explicitly rather than
		/// caught by null or empty checks.
		/// </summary>
		public const string NONE = "NONE";
	}
}
