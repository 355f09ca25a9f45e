/*
 * Turns the current objective's result into leaderboard submissions at the end of each scope.
 * Start resets the per-run flags, and Stop submits the objective score and then the session kiss
 * total. A score is sent only when it beats the known high score in the leaderboard's direction.
 * Each path ends in CompleteScoreSubmit, which sets ScoreSubmitComplete and raises
 * SubmitScoreCompletedEvent. Score and tournament retrieval events can clear the high-score flag
 * or move an objective on the default leaderboard onto the default tournament.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;
using Sticky.Utils.Tracking;
using UnityEngine;
using Sticky.Utils.ErrorHandling;

namespace Game
{
	public class GameScoreService : BasicScopedService
	{
		public const string DEFAULT_LEADERBOARD_ID = "OfflineDefaultLeaderboard";
		public const string DEFAULT_TOURNAMENT_ID = "DefaultTournament";
		public const string KISS_LEADERBOARD_ID = "kissLeaderboard";

		public delegate void RetrieveCurrentObjectiveScoreHandler(bool success, Error error, HighscoreData score);

		private GlobalEvents globalEvents;
		private ScoreService scoreService;
		private CurrentObjectiveService currentObjectiveService;
		private TournamentService tournamentService;

		private GameSocialPostService socialPostService;

		private StatLogger statLogger;

		public event Action<bool> SubmitScoreCompletedEvent = delegate(bool _) { };

		/// <summary>
		/// -1 means no score has been recorded for this run; Start puts it back to -1.
		/// </summary>
		private int runScore = -1;
		private bool scoreSubmitComplete;
		private bool scoreSubmittedSuccessfully;
		private bool hasHighScoreBeat;

		public bool ScoreSubmitComplete
		{
			get { return this.scoreSubmitComplete; }
		}

		public bool ScoreSubmittedSuccessfully
		{
			get { return this.scoreSubmittedSuccessfully; }
		}

		public bool HasHighScoreBeat
		{
			get { return this.hasHighScoreBeat; }
		}

		public int RunScore
		{
			get { return this.runScore; }
		}

		public GameScoreService(
			GlobalEvents globalEvents,
			StatLogger statLogger,
			ScoreService scoreService,
			CurrentObjectiveService currentObjectiveService,
			TournamentService tournamentService,
			GameSocialPostService socialPostService
		)
		{
			this.globalEvents = globalEvents;
			this.scoreService = scoreService;
			this.statLogger = statLogger;
			this.currentObjectiveService = currentObjectiveService;
			this.socialPostService = socialPostService;
			this.tournamentService = tournamentService;
			this.scoreService.ScoreRetrievedEvent += new ScoreService.ScoreRetrievedHandler(ScoreRetrievedEvent);
			this.tournamentService.TournamentsRetrievedEvent += new TournamentService.TournamentsRetrievedHandler(this.TournamentsRetrievedEvent);
		}

		/**
		 * If the tournaments just loaded in and the logged in objective uses the default
		 * leaderboard, swap it out for the tournament leaderboard.
		 * 
		 * This is to make sure the main leaderboard loads in properly.
		 */
		private void TournamentsRetrievedEvent(bool success, Error error)
		{
			// On a failed retrieval the current objective is left as it is.
			if (!success) return;

			// Swaps only while on the offline default leaderboard, so an objective already on
			// another leaderboard is kept.
			if (this.currentObjectiveService.CurrentObjective.Leaderboard.LeaderboardID == GameScoreService.DEFAULT_LEADERBOARD_ID)
			{
				foreach (Tournament tourney in this.tournamentService.Tournaments)
				{
					if (tourney.ID == GameScoreService.DEFAULT_TOURNAMENT_ID && tourney.ActiveOrAvailableLeaderboard != null)
					{
						// SetObjective also applies the tournament's level and resets the respawn
						// flag to its default of false.
						this.currentObjectiveService.SetObjective(tourney, tourney.ActiveOrAvailableLeaderboard);
						break;
					}
				}
			}
		}

		public override void Start()
		{
			base.Start();

			this.hasHighScoreBeat = false;
			this.scoreSubmitComplete = false;
			this.scoreSubmittedSuccessfully = false;
			this.runScore = -1;
		}

		public override void Stop()
		{
			base.Stop();

			// The objective score goes first; the kiss submission's callback does nothing, so it
			// never changes the completion flags.
			this.SumbitCurrentObjectiveScore();
			this.SubmitKisses();
		}

		private void SubmitKisses()
		{
			int kisses = (int)this.statLogger.GetTotalForStatsOfType("SessionKissesReceived");
			// Zero kisses sends nothing.
			if (kisses == 0) return;

			this.scoreService.SubmitScore(GameScoreService.KISS_LEADERBOARD_ID, kisses, delegate(bool success, Error error, UserScore returnScore) 
			{
				
			});
		}

		private void CompleteScoreSubmit(bool success)
		{
			this.scoreSubmitComplete = true;
			this.scoreSubmittedSuccessfully = success;

			this.SubmitScoreCompletedEvent(success);
		}

		private void SumbitCurrentObjectiveScore()
		{
			string uploadLeaderboardID = this.currentObjectiveService.CurrentObjective.Leaderboard.LeaderboardID;
			bool higherIsBetter = this.currentObjectiveService.CurrentObjective.Leaderboard.HigherIsBetter;

			// track the score for certain objectives
			if (this.currentObjectiveService.CurrentObjective is IReachableObjective)
			{
				IReachableObjective rO = this.currentObjectiveService.CurrentObjective as IReachableObjective;
				// When a reachable objective's goal was not reached, its progress is recorded as
				// the run score and the submit is reported as successful without uploading.
				if (!rO.GoalReached)
				{
					this.runScore = this.currentObjectiveService.CurrentObjective.Progress;
					CompleteScoreSubmit(true);
					return;
				}
			}

			int currentScore = this.currentObjectiveService.CurrentObjective.Progress;

            // A zero score is skipped unless the config allows it, and is still reported as
            // success so listeners waiting on completion are released.
            if (currentScore == 0 && !this.currentObjectiveService.CurrentObjective.ObjectiveConfig.ZeroIsValidScore)
            {
                CompleteScoreSubmit(true);
                return;
            }

			// Time-based objectives submit elapsed milliseconds instead of progress; for example,
			// 12345.6 ms rounds to 12346.
			if (this.currentObjectiveService.CurrentObjective is ITimeBasedObjective)
			{
				ITimeBasedObjective tBO = this.currentObjectiveService.CurrentObjective as ITimeBasedObjective;
				currentScore = Mathf.RoundToInt((float)tBO.TimeTaken.TotalMilliseconds);
			}

			this.SubmitScore(currentScore, currentObjectiveService.CurrentObjective.Highscore, higherIsBetter, uploadLeaderboardID);
		}

		private void SubmitScore(int currentScore, int highScore, bool higherIsBetter, string uploadLeaderboardID = GameScoreService.DEFAULT_LEADERBOARD_ID)
		{
			this.runScore = currentScore;

			// A highScore of -1 means there is no previous record. For lower-is-better it always
			// submits; for higher-is-better any score above -1 submits, as does 500 against 450.
			if (higherIsBetter && currentScore > highScore || (!higherIsBetter && (currentScore < highScore || highScore == -1)))
			{
				this.hasHighScoreBeat = true;

				// BreakPreviousRecordEvent fires only when a previous record existed.
				if (highScore != -1)
				{
					this.globalEvents.Invoke(new BreakPreviousRecordEvent());
				}

				this.scoreService.SubmitScore(uploadLeaderboardID, currentScore, delegate(bool success, Error error, UserScore returnScore) {
					if (success)
					{
						// When the returned score differs from this run's score, the flag is
						// cleared and no social post is sent.
						if (returnScore.Score != this.runScore)
						{
							this.hasHighScoreBeat = false;
						}

						if (this.hasHighScoreBeat && this.currentObjectiveService.CurrentObjective.AssociatedTournament != null)
						{
							this.socialPostService.SendHighscoreBeatMessage(this.currentObjectiveService.CurrentObjective.AssociatedTournament, currentScore);
						}
					}

					CompleteScoreSubmit(success);
				});
			}
			else
			{
				// A score that does not beat the record still completes as a successful submit.
				CompleteScoreSubmit(true);
			}
		}

		/// <summary>
		/// A retrieved high score for the current leaderboard that is better than runScore clears
		/// the flag; for example, higher-is-better with 300 retrieved against a run of 250.
		/// </summary>
		private void ScoreRetrievedEvent(HighscoreData score)
		{
			string leaderboardID = this.currentObjectiveService.CurrentObjective.Leaderboard.LeaderboardID;
			if( score.LeaderboardID == leaderboardID )
			{
				bool higherIsBetter = this.currentObjectiveService.CurrentObjective.Leaderboard.HigherIsBetter;
				if( (higherIsBetter && this.runScore < score.Score) || (!higherIsBetter && this.runScore > score.Score))
				{
					this.hasHighScoreBeat = false;
				}
			}
		}
	}
}
