using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// Objective for how fast the player kills a number of the five listed enemy types. Progress is
    /// the sum of their per-type stats under SessionEnemyTypesKilled.
    /// </summary>
    public class FastestToKillXHumanoidsObjective : TimedReachableStatLoggerObjective
    {
        GameService gameService;

        /// <summary>
        /// Each type's name is its stat ID, so 3 GUARD and 2 HALBERDIER kills give progress 5.
        /// </summary>
        public FastestToKillXHumanoidsObjective(ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament, GameService gameService) : base("SessionEnemyTypesKilled", new string[] { EnemyType.GUARD.ToString(), EnemyType.GUARD_HELMET.ToString(), EnemyType.CHARGER.ToString(), EnemyType.CHARGER_SPIKE.ToString(), EnemyType.HALBERDIER.ToString() }, false, objective, leaderboard, tournament)
        {
            this.gameService = gameService;
        }

        public override int Goal
        {
            // Read from the tournament on every access, so the tournament must be set.
            get { return AssociatedTournament.GetIntGoal(); }
        }

        public override System.TimeSpan TimeTaken
        {
            get { return System.TimeSpan.FromSeconds(gameService.TimePlayed); }
        }
    }
}
