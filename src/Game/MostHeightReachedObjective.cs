using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Objective scored by the height reached. Progress is the Height_Reachted stat under
	/// SessionScoreType, with no goal or time limit.
	/// </summary>
	public class MostHeightReachedObjective : StatLoggerObjective
	{
		public MostHeightReachedObjective(ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament = null) : base("SessionScoreType", new string[] { "Height_Reachted" }, false, objective, leaderboard, tournament)
		{

		}
	}
}
