using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Stat objective with a countdown. The limit is the tournament's seconds, compared with the
	/// game service's seconds played, and it can be extended or shortened while playing.
	/// </summary>
	public abstract class TimeLimitStatLoggerObjective : StatLoggerObjective, ITimeLimitObjective
	{
		Timer timer;
		GameService gameService;
		/// <summary>
		/// Limit in seconds, read once from the tournament at construction and then changed only by
		/// ModifyTimeRemaining.
		/// </summary>
		float Time;

		public bool TimeLimitReached
		{
			// Strictly greater, so playing exactly to the limit has not yet reached it.
			get { return gameService.TimePlayed > Time; }
		}

		public System.TimeSpan TimeRemaining
		{
			// Goes negative past the limit: a 60-second limit after 65.5 seconds played gives -5.5
			// seconds.
			get { return System.TimeSpan.FromSeconds(Time - gameService.TimePlayed); }
		}

		protected TimeLimitStatLoggerObjective(string constantType, string[] constantIDs, bool useTotalForType, ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament, GameService gameService) : base(constantType, constantIDs, useTotalForType, objective, leaderboard, tournament)
		{
			// The tournament must be non-null here.
			Time = tournament.GetSeconds();
			this.gameService = gameService;
		}

		public void ModifyTimeRemaining(float secondDifference)
		{
			Time += secondDifference;
		}
	}
}
