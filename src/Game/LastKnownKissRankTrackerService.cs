using Sticky.Utils.Data;
using Sticky.Utils.Score;
using Sticky.Utils.Services;

namespace Game
{
	/// <summary>
	/// Remembers, across sessions, the player's rank on the kiss leaderboard as last retrieved;
	/// -1 until a rank has been seen.
	/// </summary>
	public class LastKnownKissRankTrackerService : IService
	{
		private readonly LocalDataManager localDataManager;
		private readonly DataPacket rankData;

		public LastKnownKissRankTrackerService(ScoreService scoreService, LocalDataManager localDataManager)
		{
			this.localDataManager = localDataManager;
			rankData = localDataManager.GetDataPacket("lastKnownKissRank", true);
			scoreService.ScoreRetrievedEvent += OnScoreRetrievedEvent;
		}

		public int GetLastKnownKissRank()
		{
			return rankData.GetInt("rank", -1);
		}

		private void OnScoreRetrievedEvent(HighscoreData score)
		{
			if (score.LeaderboardID == GameScoreService.KISS_LEADERBOARD_ID && score.Rank != -1)
			{
				rankData.Set("rank", score.Rank);
				localDataManager.Save(rankData);
			}
		}
	}
}
