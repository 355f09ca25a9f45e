using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Objective for how fast the player reaches a coin count. Progress is the CoinsPickedUp stat
	/// under SessionScoreType, the goal comes from the tournament, and the time taken is the game
	/// service's seconds played.
	/// </summary>
	public class FastestToCollectXCoinsObjective : TimedReachableStatLoggerObjective
	{
		GameService gameService;

		public FastestToCollectXCoinsObjective(ObjectiveConfigData objective, GameService gameService, LeaderboardConfigData leaderboard, Tournament tournament = null) : base("SessionScoreType", new string[] { "CoinsPickedUp" }, false, objective, leaderboard, tournament)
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
