/*
 * Keeps objective names as string constants; being const, each value is built into the code that
 * reads it when that code compiles, so changing one means rebuilding its users.
 */
namespace Game {
	/// <summary>
	/// The names of the tournament objectives, as tournaments and ConfigDataObjectives give them.
	/// </summary>
	public class TourneyObjectives {
		public const string TO_LEVEL = "ToLevel";
		public const string MOST_HEIGHT_SINGLE_GAME = "MostHeightSingleGame";
		/// <summary>
		/// Same measure as the one above, taken over the whole tournament rather than a single
		/// game.
		/// </summary>
		public const string MOST_HEIGHT_DURING_TOURNEY = "MostHeightDuringTourney";
		/// <summary>
		/// Where a name has X or Y, the string keeps just that letter; what it stands for is not in
		/// the constant.
		/// </summary>
		public const string REACH_HIGHEST_LEVEL_IN_X_SECONDS = "ReachHighestLevelInXSeconds";
		public const string FASTEST_TO_LEVEL_X = "FastestToLevelX";
		public const string FASTEST_TO_COLLECT_X_COINS = "FastestToCollectXCoins";
		public const string FASTEST_TO_KILL_X_ENEMIES = "FastestToKillXEnemies";
		public const string MOST_KILLS_IN_X_SECONDS = "MostKillsInXSeconds";
		public const string MOST_KILLS_ENEMY_X_IN_Y_SECONDS = "MostKillsEnemyXInYSeconds";
		public const string MOST_KISSES_SINGLE_GAME = "MostKissesSingleGame";
		public const string FASTEST_TO_KILL_ENEMY_X_FOR_Y_AMOUNT = "FastestToKillEnemyXForYAmount";
		public const string FASTEST_TO_KILL_X_HUMANOIDS = "FastestToKillXHumanoids";
		public const string MOST_BREAKS_SINGLE_GAME = "MostBreaksSingleGame";
		public const string FASTEST_TO_USE_X_TRAMPOLINES = "FastestToUseXTrampolines";
		public const string FASTEST_TO_JUMP_THROUGH_X_CLOUDS = "FastestToJumpThroughXClouds";
		public const string FASTEST_TO_COLLECT_X_HELMETS = "FastestToCollectXHelmets";
	}
}
