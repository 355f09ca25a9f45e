using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Objective for the greatest height reached within the tournament's time limit. Progress is
	/// the Height_Reachted stat under SessionScoreType.
	/// </summary>
	public class ReachHighestLevelInXSeconds : TimeLimitStatLoggerObjective
	{
		public ReachHighestLevelInXSeconds(ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament, GameService gameService) : base("SessionScoreType", new string[] { "Height_Reachted" }, false, objective, leaderboard, tournament, gameService)
		{

		}		
	}
}
