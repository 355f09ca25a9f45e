/*
 * Holds string constants that name achievement types, plus NONE. Because they are const, their
 * values are compiled into every assembly that uses them, so changing a value requires rebuilding
 * those assemblies.
 */
namespace Sticky.Utils.Weave {

    public class AchievementTypeConstants {
        public const string PLAY_GAMES = "PlayGames";
        public const string CRUSH_ENEMIES = "CrushEnemies";
        public const string REACH_PLATFORM = "ReachPlatform";
        public const string TIMES_JUMPED = "TimesJumped";
        public const string UNLOCK_CHARACTER = "UnlockCharacters";
        public const string UNLOCK_TRAIL = "UnlockTrails";
        public const string COLLECT_KISSES = "CollectKisses";
        public const string KISS_LADIES_SINGLE_RUN = "KissLadiesSingleRun";
        public const string NONE = "None";
    }

}
