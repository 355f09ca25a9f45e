using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Score
{
	/// <summary>
	/// The leaderboards the game knows before any is retrieved (an asset).
	/// </summary>
	public class LeaderboardConfigurationData : ScriptableObject, IService
	{
		[SerializeField]
		private LeaderboardConfigData[] leaderboards = new LeaderboardConfigData[0];

		public LeaderboardConfigData[] Leaderboards { get { return leaderboards; } }

		/// <summary>
		/// Null when no leaderboard has this ID.
		/// </summary>
		public LeaderboardConfigData GetLeaderboardByID(string leaderboardID)
		{
			return System.Array.Find(leaderboards, leaderboard => leaderboard.LeaderboardID == leaderboardID);
		}
	}
}
