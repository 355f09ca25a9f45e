using System.Collections.Generic;
using Sticky.Utils.Services;

namespace Sticky.Utils.Score
{
	/// <summary>
	/// The leaderboards known so far: those of LeaderboardConfigurationData, then those added as
	/// they are retrieved (tournaments). An unknown leaderboard counts as higher is better, not
	/// incremental.
	/// </summary>
	public class LeaderboardConfigurationService : IService
	{
		private readonly List<LeaderboardConfigData> leaderboardConfig;

		public LeaderboardConfigurationService()
		{
			leaderboardConfig = new List<LeaderboardConfigData>(GlobalServiceLocator.Instance.Get<LeaderboardConfigurationData>().Leaderboards);
		}

		public IEnumerable<LeaderboardConfigData> LeaderboardConfig { get { return leaderboardConfig; } }

		/// <summary>
		/// A leaderboard whose ID is known already replaces it.
		/// </summary>
		public void AddLeaderboardConfigData(params LeaderboardConfigData[] leaderboards)
		{
			foreach (LeaderboardConfigData leaderboard in leaderboards)
			{
				leaderboardConfig.RemoveAll(known => known.LeaderboardID == leaderboard.LeaderboardID);
				leaderboardConfig.Add(leaderboard);
			}
		}

		public LeaderboardConfigData GetLeaderboardByID(string leaderboardID)
		{
			return leaderboardConfig.Find(leaderboard => leaderboard.LeaderboardID == leaderboardID);
		}

		public bool GetHigherIsBetter(string leaderboardID)
		{
			LeaderboardConfigData leaderboard = GetLeaderboardByID(leaderboardID);
			return leaderboard == null || leaderboard.HigherIsBetter;
		}

		public bool GetIsIncremental(string leaderboardID)
		{
			LeaderboardConfigData leaderboard = GetLeaderboardByID(leaderboardID);
			return leaderboard != null && leaderboard.IsIncremental;
		}
	}
}
