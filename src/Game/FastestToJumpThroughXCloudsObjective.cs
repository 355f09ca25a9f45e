using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// Objective for how fast the player breaks through a number of clouds. Progress is the
    /// Clouds_Broken stat under SessionScoreType, the target comes from the tournament, and the
    /// time taken is the game service's seconds played.
    /// </summary>
    public class FastestToJumpThroughXCloudsObjective : TimedReachableStatLoggerObjective
    {
        GameService gameService;

        public FastestToJumpThroughXCloudsObjective(ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament, GameService gameService) : base("SessionScoreType", new string[] { "Clouds_Broken" }, false, objective, leaderboard, tournament)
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
            // Read from the tournament on every access, so the tournament must be set.
            get { return AssociatedTournament.GetIntGoal(); }
        }
    }
}
