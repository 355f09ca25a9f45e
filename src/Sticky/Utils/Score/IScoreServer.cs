/*
 * A leaderboard service. A score submission reports success, a request error and the new user
 * score. Score retrieval supports paging, a friends-only filter, a date range and cache options,
 * and a pending submission can be cancelled. ScoreSubmittedEvent carries the leaderboard, the
 * submitted score and the returned score.
 */
using System;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using Sticky.Utils.Users;

namespace Sticky.Utils.Score
{
	public delegate void SubmitScoreToDBHandler (bool success, RequestError error, UserScore newUserScore = null );

	public delegate void ScoreSubmittedHandler(string leaderboardID, int submittedScore, UserScore returnScore);

	public delegate void RetrieveScoreHandler(bool success, RequestError error, HighscoreData score);

	public  interface IScoreServer : IService {
		IUserService UserService{ get; }

		event ScoreSubmittedHandler ScoreSubmittedEvent;

		/// <summary>
		/// By default this asks for ten scores starting at rank one, includes scores near the
		/// player, and fails if a pending submit fails.
		/// </summary>
		void RetrieveScores(string leaderboardID, 
																	RetrieveScoreHandler onCompleteCallback, 
																	bool includeScoresNearPlayer = true, 
																	bool failIfPendingSubmitFails = true, 
																	bool friendsOnly = false, 
																	int limit = 10,
																	int startRank = 1,
																	DateTime? fromDate = null,
																	DateTime? toDate = null,
																	bool ignoreCache = false);

		void SubmitScore(string leaderboardID, int score, SubmitScoreToDBHandler onCompleteCallback);

		void CancelScoreSubmission(string leaderboardID);
	}
}
