using UnityEngine;
using Sticky.Utils.Tracking;
using Sticky.Utils.Services;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Objective scored by kisses received in one game. Because the total flag is true, progress is
	/// the sum of every stat of type SessionKissesReceived, and the empty ID list is never read.
	/// </summary>
	public class KissesInASingleGameObjective : StatLoggerObjective
	{
		public KissesInASingleGameObjective(ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament = null) : base("SessionKissesReceived", new string[0], true, objective, leaderboard, tournament)
		{
		}
	}
}
