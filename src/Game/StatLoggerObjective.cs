using UnityEngine;
using Sticky.Utils.Tracking;
using Sticky.Utils.Services;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Objective whose progress is read from the StatLogger service. Progress is either the total
	/// of one stat type or the sum of named stats within that type, chosen by the flag.
	/// </summary>
	public abstract class StatLoggerObjective : BaseObjective
	{
		StatLogger statLogger;
		protected string constantType;
		protected string[] constantIDs;
		protected bool useTotalForType;

		protected StatLoggerObjective(string constantType, string[] constantIDs, bool useTotalForType, ObjectiveConfigData objective, LeaderboardConfigData leaderboard = null, Tournament tournament = null) : base(objective, leaderboard, tournament)
		{
			statLogger = GlobalServiceLocator.Instance.Get<StatLogger>();
			this.constantType = constantType;
			this.constantIDs = constantIDs;
			this.useTotalForType = useTotalForType;
		}

		public StatLogger StatLoggerInstance
		{
			get { return statLogger; }
		}

		/// <summary>
		/// With useTotalForType, the IDs are ignored and the type total is rounded once. Otherwise
		/// each ID's stat is rounded separately and then summed. Mathf.RoundToInt sends halves to
		/// the even number, so 2.5 and 3.5 give 2 + 4 = 6. An empty ID list gives 0.
		/// </summary>
		public override int Progress
		{
			get
			{
				if (useTotalForType)
				{
					return Mathf.RoundToInt(statLogger.GetTotalForStatsOfType(constantType));
				}
				else
				{
					int progress = 0;
					foreach (string constantID in constantIDs)
					{
						progress += Mathf.RoundToInt(statLogger.GetStat(constantID, constantType));
					}
					return progress;
				}
			}
		}
	}
}
