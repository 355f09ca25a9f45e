using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// Objective for how fast the player kills a number of one enemy type. The tournament's enemy
    /// type name is the stat ID under SessionEnemyTypesKilled, and the goal comes from the
    /// tournament.
    /// </summary>
    public class FastestToKillXEnemiesInYAmount : TimedReachableStatLoggerObjective
    {
        GameService gameService;

        /// <summary>
        /// The tournament is used while building the base arguments, so it must be non-null at
        /// construction despite its null default.
        /// </summary>
        public FastestToKillXEnemiesInYAmount(ObjectiveConfigData objective, GameService gameService, LeaderboardConfigData leaderboard, Tournament tournament = null) : base("SessionEnemyTypesKilled", new string[] { tournament.GetEnemyType().ToString() }, false, objective, leaderboard, tournament)
        {
            this.gameService = gameService;
        }

        public override System.TimeSpan TimeTaken
        {
            // TimePlayed is in seconds, so 12.5 becomes a 12.5-second span.
            get { return System.TimeSpan.FromSeconds(gameService.TimePlayed); }
        }

        public override int Goal
        {
            get { return AssociatedTournament.GetIntGoal(); }
        }
    }
}
