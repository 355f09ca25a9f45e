using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Height objective with a fixed target. The goal comes from the tournament when one is given,
	/// or can be set later with SetGoal.
	/// </summary>
	public class ToLevelObjective : ReachableStatLoggerObjective
	{
		GameService gameService;
		int goal;

		public ToLevelObjective(ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament) : base("SessionScoreType", new string[] { "Height_Reachted" }, false, objective, leaderboard, tournament)
		{
			// Without a tournament, the goal stays 0 until SetGoal is called, so GoalReached holds
			// once Progress is zero or more.
			if (tournament != null)
			{
				goal = tournament.GetIntGoal();
			}
		}

		public void SetGoal(int goal)
		{
			this.goal = goal;
		}

		public override int Goal
		{
			get { return goal; }
		}
	}
}
