using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Objective scored by breakable platforms destroyed. Progress is the Platforms_Broken stat
	/// under SessionScoreType, with no goal or time limit.
	/// </summary>
	public class MostBreakablePlatformsObjective : StatLoggerObjective
	{
		public MostBreakablePlatformsObjective(ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament) : base("SessionScoreType", new string[] { "Platforms_Broken" }, false, objective, leaderboard, tournament)
		{

		}
	}
}
