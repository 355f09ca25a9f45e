using System;
using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Server;
using Sticky.Utils.Users;

namespace Sticky.Utils.Score
{
	/// <summary>
	/// The part of a score server that does not depend on the backend. A submitted score waits in
	/// cachedSubmitData until the server takes it, so a score that fails to go (offline) is sent again
	/// before its leaderboard is next retrieved. Retrieved scores are kept for
	/// cacheRetrievedScoresExpirationSeconds and answered from there unless the caller ignores the
	/// cache. A subclass sends and retrieves through its backend.
	/// </summary>
	public abstract class ScoreServerBase : IScoreServer
	{
		public event ScoreSubmittedHandler ScoreSubmittedEvent = delegate { };

		protected readonly CoroutineService coroutineService;
		protected readonly IPingServer pingServer;
		protected readonly ConnectionChecker connectionChecker;
		protected readonly LeaderboardConfigurationService leaderboardConfiguration;
		protected readonly int timeOutTime;

		private readonly int cacheRetrievedScoresExpirationSeconds;
		private readonly DataPacket scoreServerData;
		private readonly IDataContainer cachedSubmitData;
		private readonly LocalDataManager localDataManager;
		private readonly Dictionary<string, KeyValuePair<DateTime, HighscoreData>> retrievedScores = new Dictionary<string, KeyValuePair<DateTime, HighscoreData>>();

		/// <summary>
		/// processingSubmitData is not kept apart: a score stays in cachedSubmitData while it is sent.
		/// </summary>
		protected ScoreServerBase(int timeOutTime, int cacheRetrievedScoresExpirationSeconds, CoroutineService coroutineService, IPingServer pingServer, DataPacket scoreServerData, IDataContainer cachedSubmitData, IDataContainer processingSubmitData, LocalDataManager localDataManager, LeaderboardConfigurationService leaderboardConfiguration, ConnectionChecker connectionChecker)
		{
			this.timeOutTime = timeOutTime;
			this.cacheRetrievedScoresExpirationSeconds = cacheRetrievedScoresExpirationSeconds;
			this.coroutineService = coroutineService;
			this.pingServer = pingServer;
			this.scoreServerData = scoreServerData;
			this.cachedSubmitData = cachedSubmitData;
			this.localDataManager = localDataManager;
			this.leaderboardConfiguration = leaderboardConfiguration;
			this.connectionChecker = connectionChecker;
		}

		public abstract IUserService UserService { get; }

		public void SubmitScore(string leaderboardID, int score, SubmitScoreToDBHandler onCompleteCallback)
		{
			SetCachedSubmit(leaderboardID, score);
			PerformSubmitScore(leaderboardID, score, (success, error, newUserScore) =>
			{
				if (success)
				{
					// A later score that waits to go stays.
					if (cachedSubmitData.GetInt(leaderboardID, score) == score)
					{
						SetCachedSubmit(leaderboardID, null);
					}
					ForgetRetrievedScores(leaderboardID);
					ScoreSubmittedEvent(leaderboardID, score, newUserScore);
				}
				onCompleteCallback(success, error, newUserScore);
			});
		}

		public void RetrieveScores(string leaderboardID, RetrieveScoreHandler onCompleteCallback, bool includeScoresNearPlayer = true, bool failIfPendingSubmitFails = true, bool friendsOnly = false, int limit = 10, int startRank = 1, DateTime? fromDate = null, DateTime? toDate = null, bool ignoreCache = false)
		{
			if (cachedSubmitData.GetString(leaderboardID) == null)
			{
				RetrieveSubmittedScores(leaderboardID, onCompleteCallback, includeScoresNearPlayer, friendsOnly, limit, startRank, fromDate, toDate, ignoreCache);
				return;
			}
			SubmitScore(leaderboardID, cachedSubmitData.GetInt(leaderboardID, 0), (success, error, newUserScore) =>
			{
				if (!success && failIfPendingSubmitFails)
				{
					onCompleteCallback(false, error, null);
				}
				else
				{
					RetrieveSubmittedScores(leaderboardID, onCompleteCallback, includeScoresNearPlayer, friendsOnly, limit, startRank, fromDate, toDate, ignoreCache);
				}
			});
		}

		/// <summary>
		/// The score waiting to go to this leaderboard no longer goes.
		/// </summary>
		public void CancelScoreSubmission(string leaderboardID)
		{
			SetCachedSubmit(leaderboardID, null);
		}

		protected abstract void PerformSubmitScore(string tableID, int score, SubmitScoreToDBHandler onCompleteCallback);

		protected abstract void PerformRetrieveScores(string tableID, RetrieveScoreHandler onCompleteCallback, bool includeScoresNearPlayer = true, bool friendsOnly = false, int limit = 10, int startRank = 1, DateTime? fromDate = null, DateTime? toDate = null);

		private void RetrieveSubmittedScores(string leaderboardID, RetrieveScoreHandler onCompleteCallback, bool includeScoresNearPlayer, bool friendsOnly, int limit, int startRank, DateTime? fromDate, DateTime? toDate, bool ignoreCache)
		{
			string request = string.Join("|", leaderboardID, includeScoresNearPlayer, friendsOnly, limit, startRank, fromDate, toDate);
			KeyValuePair<DateTime, HighscoreData> retrieved;
			if (!ignoreCache && retrievedScores.TryGetValue(request, out retrieved) && retrieved.Key > DateTime.UtcNow)
			{
				onCompleteCallback(true, null, retrieved.Value);
				return;
			}
			PerformRetrieveScores(leaderboardID, (success, error, score) =>
			{
				if (success)
				{
					retrievedScores[request] = new KeyValuePair<DateTime, HighscoreData>(DateTime.UtcNow.AddSeconds(cacheRetrievedScoresExpirationSeconds), score);
				}
				onCompleteCallback(success, error, score);
			}, includeScoresNearPlayer, friendsOnly, limit, startRank, fromDate, toDate);
		}

		private void ForgetRetrievedScores(string leaderboardID)
		{
			foreach (string request in new List<string>(retrievedScores.Keys))
			{
				if (request.StartsWith(leaderboardID + "|"))
				{
					retrievedScores.Remove(request);
				}
			}
		}

		/// <summary>
		/// No score waits to go to a leaderboard whose entry is null.
		/// </summary>
		private void SetCachedSubmit(string leaderboardID, int? score)
		{
			cachedSubmitData.Set(leaderboardID, score);
			localDataManager.Save(scoreServerData);
		}
	}
}
