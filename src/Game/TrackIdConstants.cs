/*
 * Stat ids passed as the first argument to StatLogger.Log and GetStat, each paired with a track
 * type. The string values are the keys themselves, so code that reads a stat must use the same
 * constant as the code that logged it.
 */
namespace Game {
	public class TrackIdConstants {
		public const string COINS_PICKED_UP = "CoinsPickedUp";
		public const string LADIES_KISSED = "LadiesKissed";
		public const string UNIQUE_PLATFORM_TOUCHED = "UniquePlatform_Touched";
		public const string HEIGHT_REACHED = "Height_Reachted";
		public const string ENEMIES_KILLED = "Enemies_Killed";
		public const string BOOST_ACITVATED = "Boost_Activated";
		public const string HIGHEST_PLATFORM_REACHED = "Highest_Platform_Reached";
		public const string TIMES_JUMPED = "Times_Jumped";
		public const string PLATFORMS_BROKEN = "Platforms_Broken";
		public const string TRAMPOLINES_USED = "Trampolines_Used";
		public const string CLOUDS_BROKEN = "Clouds_Broken";
		public const string HELMET_COLLECTED = "HelmetCollected";
	}
}
