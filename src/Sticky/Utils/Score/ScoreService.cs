using System;
using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using Sticky.Utils.Users;

namespace Sticky.Utils.Score
{
	/// <summary>
	/// Submits and retrieves scores through the score server, and keeps the player's best score of
	/// each leaderboard on the device (the "localScores" data packet): higher or lower is better as
	/// the leaderboard is configured, and an incremental leaderboard adds up what is submitted. A
	/// score that is not better is not submitted (SCORE_NOT_BETTER). A retrieved score of the player
	/// that is better than the local one becomes the local one.
	/// </summary>
	public class ScoreService : IService
	{
		public delegate void SubmitScoreHandler(bool success, Error error, UserScore userScore);
		public delegate void GetScoreHandler(bool success, Error error, HighscoreData score);
		public delegate void ScoreRetrievedHandler(HighscoreData score);

		public event ScoreRetrievedHandler ScoreRetrievedEvent = delegate { };
		public event ScoreSubmittedHandler ScoreSubmittedEvent = delegate { };

		private readonly IScoreServer scoreServer;
		private readonly LeaderboardConfigurationService leaderboardConfiguration;
		private readonly LocalDataManager localDataManager;
		private readonly DataPacket localScores;

		public ScoreService(IScoreServer scoreServer, LeaderboardConfigurationService leaderboardConfiguration, LocalDataManager localDataManager)
		{
			this.scoreServer = scoreServer;
			this.leaderboardConfiguration = leaderboardConfiguration;
			this.localDataManager = localDataManager;
			localScores = localDataManager.GetDataPacket("localScores", true);
			scoreServer.ScoreSubmittedEvent += (leaderboardID, submittedScore, returnScore) => ScoreSubmittedEvent(leaderboardID, submittedScore, returnScore);
		}

		public ILoginService LoginService
		{
			get { return scoreServer.UserService.LoginService; }
		}

		public void SubmitScore(string leaderboardID, int score, SubmitScoreHandler callback)
		{
			int localScore = GetLocalScore(leaderboardID);
			if (leaderboardConfiguration.GetIsIncremental(leaderboardID))
			{
				SetLocalScore(leaderboardID, System.Math.Max(localScore, 0) + score);
			}
			else if (localScore == -1 || IsBetter(leaderboardID, score, localScore))
			{
				SetLocalScore(leaderboardID, score);
			}
			else
			{
				callback(false, new Error("SCORE_NOT_BETTER", "The score " + score + " is not better than " + localScore + "."), null);
				return;
			}
			scoreServer.SubmitScore(leaderboardID, score, (success, error, newUserScore) => callback(success, error, newUserScore));
		}

		/// <summary>
		/// includeRank asks also for the scores around the player's; includeUserData fails the request
		/// when a score that waits to go cannot be sent first.
		/// </summary>
		public void GetScores(string leaderboardID, GetScoreHandler callback, bool includeRank = true, bool includeUserData = true, bool friendsOnly = false, int limit = 10, int startRank = 1, DateTime? fromDate = null, DateTime? toDate = null, bool ignoreCache = false)
		{
			scoreServer.RetrieveScores(leaderboardID, (success, error, score) =>
			{
				if (success)
				{
					int localScore = GetLocalScore(leaderboardID);
					if (score.UserScore != null && (localScore == -1 || IsBetter(leaderboardID, score.Score, localScore)))
					{
						SetLocalScore(leaderboardID, score.Score);
					}
					ScoreRetrievedEvent(score);
				}
				callback(success, error, score);
			}, includeRank, includeUserData, friendsOnly, limit, startRank, fromDate, toDate, ignoreCache);
		}

		/// <summary>
		/// -1 when the player has no score on this leaderboard.
		/// </summary>
		public int GetLocalScore(string leaderboardID)
		{
			return localScores.GetInt(leaderboardID, -1);
		}

		/// <summary>
		/// A copy of the local scores, by leaderboard ID.
		/// </summary>
		public Dictionary<string, int> GetAllLocalScores()
		{
			Dictionary<string, int> scores = new Dictionary<string, int>();
			foreach (string leaderboardID in localScores.GetKeys())
			{
				scores[leaderboardID] = GetLocalScore(leaderboardID);
			}
			return scores;
		}

		public void ResetLocalScore(string leaderboardID)
		{
			localScores.RemoveKey(leaderboardID);
			localDataManager.Save(localScores);
		}

		public void CancelScoreSubmission(string leaderboardID)
		{
			scoreServer.CancelScoreSubmission(leaderboardID);
		}

		/// <summary>
		/// On an incremental leaderboard the server's total is better when it is higher.
		/// </summary>
		private bool IsBetter(string leaderboardID, int score, int than)
		{
			return leaderboardConfiguration.GetHigherIsBetter(leaderboardID) || leaderboardConfiguration.GetIsIncremental(leaderboardID) ? score > than : score < than;
		}

		private void SetLocalScore(string leaderboardID, int score)
		{
			localScores.Set(leaderboardID, score);
			localDataManager.Save(localScores);
		}
	}
}
