using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// Objective for how fast the player kills a set number of enemies. Progress is the
    /// Enemies_Killed stat under SessionScoreType, the goal comes from the tournament, and the time
    /// taken is the game service's seconds played.
    /// </summary>
    public class FastestToKillXEnemiesObjective : TimedReachableStatLoggerObjective
    {
        GameService gameService;

        public FastestToKillXEnemiesObjective(ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament, GameService gameService) : base("SessionScoreType", new string[] { "Enemies_Killed" }, false, objective, leaderboard, tournament)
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
