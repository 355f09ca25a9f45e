/*
 * Base class for game objectives. It holds the objective config and an optional leaderboard and
 * tournament. It reads the player's stored best score from the score service, which it gets once
 * through the global service locator. Subclasses supply Progress. The static helpers turn a score
 * into display text, shown as a clock time for time-based objectives.
 */
using System;
using Sticky.Utils.Services;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	public abstract class BaseObjective
	{
		readonly ObjectiveConfigData objective;
		readonly LeaderboardConfigData leaderboard;
		readonly ScoreService scoreService;
		readonly Tournament associatedTournament;

		protected BaseObjective(ObjectiveConfigData objective, LeaderboardConfigData leaderboard = null, Tournament tournament = null)
		{
			this.objective = objective;
			this.associatedTournament = tournament;
			this.leaderboard = leaderboard;

			scoreService = GlobalServiceLocator.Instance.Get<ScoreService>();
		}

		public ObjectiveConfigData ObjectiveConfig
		{
			get { return objective; }
		}

		public Tournament AssociatedTournament
		{
			get { return associatedTournament; }
		}

		public LeaderboardConfigData Leaderboard
		{
			get { return leaderboard; }
		}

		public abstract int Progress
		{
			get;
		}

		public int Highscore
		{
			get
			{
				// The -1 start is overwritten by either branch. Without a leaderboard, the score
				// is read under a fixed offline key instead of a leaderboard ID.
				int highscore = -1;
				if (leaderboard != null)
				{
					highscore = scoreService.GetLocalScore(leaderboard.LeaderboardID);
				}
				else
				{
					highscore = scoreService.GetLocalScore("OfflineDefaultLeaderboard");
				}
				return highscore;
			}
		}

		public static string GetScoreString(BaseObjective objective, int score)
		{
			// A score is shown as a time only when the objective implements ITimeBasedObjective.
			return GetScoreString(objective is ITimeBasedObjective, score);
		}

		public static string GetScoreString(bool timeIsScore, int score)
		{
			// -1 renders as a dash in both the time and plain formats.
			if (score == -1) { return "-"; }

			if (timeIsScore)
			{
				// The score is taken as milliseconds, so 83456 gives 01:23:456. Minutes come from
				// TimeSpan.Minutes, so whole hours drop out: 3723000 ms shows as 02:03:000.
				TimeSpan scoreTime = new TimeSpan(0, 0, 0, 0, score);
				return string.Format("{0:00}:{1:00}:{2:000}", scoreTime.Minutes, scoreTime.Seconds, scoreTime.Milliseconds);
			}
			else
			{
				return score.ToString();
			}
		}
	}
}
