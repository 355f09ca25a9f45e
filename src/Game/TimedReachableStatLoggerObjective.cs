using UnityEngine;
using Sticky.Utils.Services;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Reachable objective measured by time. Subclasses supply the elapsed time, and the stored
	/// best score is read back as a duration.
	/// </summary>
	public abstract class TimedReachableStatLoggerObjective : ReachableStatLoggerObjective, ITimeBasedObjective
	{
		public abstract System.TimeSpan TimeTaken { get; }
		
		public System.TimeSpan HighscoreTime
		{
			// Highscore is taken as milliseconds, the same unit GetScoreString uses for time
			// scores, so -1 becomes a -1 ms span.
			get { return System.TimeSpan.FromMilliseconds(Highscore); }
		}

		public TimedReachableStatLoggerObjective(string constantType, string[] constantIDs, bool useTotalForType, ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament = null) : base(constantType, constantIDs, useTotalForType, objective, leaderboard, tournament)
		{
		}
	}
}
