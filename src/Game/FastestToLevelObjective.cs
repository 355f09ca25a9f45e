using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// Objective for how fast the player reaches a height. Progress is the Height_Reachted stat
    /// under SessionScoreType, the target height comes from the tournament, and the time taken is
    /// the game service's seconds played.
    /// </summary>
    public class FastestToLevelObjective : TimedReachableStatLoggerObjective
    {
        GameService gameService;

        public FastestToLevelObjective(ObjectiveConfigData objective, GameService gameService, LeaderboardConfigData leaderboard, Tournament tournament = null) : base("SessionScoreType", new string[] { "Height_Reachted" }, false, objective, leaderboard, tournament)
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
