using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// Objective for the most enemies killed before the tournament's time limit. Progress is the
    /// Enemies_Killed stat under SessionScoreType, and the limit comes from the tournament's
    /// seconds.
    /// </summary>
    public class MostEnemiesKilledInTheTimeLimitObjective : TimeLimitStatLoggerObjective
	{
		public MostEnemiesKilledInTheTimeLimitObjective(ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament, GameService gameService) : base("SessionScoreType", new string[] { "Enemies_Killed" }, false, objective, leaderboard, tournament, gameService)
		{

		}
	}
}
