using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Objective for how fast the player reaches a helmet count. Progress is the HelmetCollected
	/// stat under SessionScoreType, the goal comes from the tournament, and the elapsed time is the
	/// game service's seconds played.
	/// </summary>
	public class FastestToCollectXHelmetsObjective : TimedReachableStatLoggerObjective
	{
		GameService gameService;

		public FastestToCollectXHelmetsObjective(ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament, GameService gameService) : base("SessionScoreType", new string[] { "HelmetCollected" }, false, objective, leaderboard, tournament)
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
