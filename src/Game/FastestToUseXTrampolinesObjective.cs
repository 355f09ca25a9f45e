using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// Objective for how fast the player uses a number of trampolines. Progress is the
    /// Trampolines_Used stat under SessionScoreType, the goal comes from the tournament, and the
    /// time taken is the game service's seconds played.
    /// </summary>
    public class FastestToUseXTrampolinesObjective : TimedReachableStatLoggerObjective
    {
        GameService gameService;

        public FastestToUseXTrampolinesObjective(ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament, GameService gameService) : base("SessionScoreType", new string[] { "Trampolines_Used" }, false, objective, leaderboard, tournament)
        {
            this.gameService = gameService;
        }

        public override System.TimeSpan TimeTaken
        {
            get { return System.TimeSpan.FromSeconds(gameService.TimePlayed); }
        }

        public override int Goal
        {
            // Read from the tournament on every access, so the tournament must be set.
            get { return AssociatedTournament.GetIntGoal(); }
        }
    }
}
