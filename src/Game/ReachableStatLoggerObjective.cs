using UnityEngine;
using Sticky.Utils.Tracking;
using Sticky.Utils.Services;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{

	/// <summary>
	/// Stat-based objective with a target. Subclasses supply Goal, and GoalReached compares it with
	/// the stat progress from StatLoggerObjective.
	/// </summary>
	public abstract class ReachableStatLoggerObjective : StatLoggerObjective, IReachableObjective
	{
		public ReachableStatLoggerObjective(string constantType, string[] constantIDs, bool useTotalForType, ObjectiveConfigData objective, LeaderboardConfigData leaderboard = null, Tournament tournament = null) : base(constantType, constantIDs, useTotalForType, objective, leaderboard, tournament) { }

		public abstract int Goal { get; }

		public bool GoalReached
		{
			get
			{
				// The check is inclusive: progress 10 against a goal of 10 counts as reached.
				if (Progress >= Goal)
				{
					return true;
				}

				return false;

			}
		}
	}
}
