using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Objective for the most kills of one enemy type. The tournament's enemy type name is the stat
	/// ID, and the tournament is required at construction.
	/// </summary>
	public class MostKillsEnemyXObjective : StatLoggerObjective
	{
		public MostKillsEnemyXObjective(ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament) : base("SessionEnemyTypesKilled", new string[] { tournament.GetEnemyType().ToString() }, false, objective, leaderboard, tournament)
		{

		}
	}
}
