using System;
using UnityEngine;

namespace Sticky.Utils.Score
{
	/// <summary>
	/// How a leaderboard ranks: whether a higher score is better, and whether scores add up
	/// (incremental) rather than keep the best.
	/// </summary>
	[Serializable]
	public class LeaderboardConfigData
	{
		[SerializeField]
		private string leaderboardID;
		[SerializeField]
		private string name;
		[SerializeField]
		private bool higherIsBetter = true;
		[SerializeField]
		private bool isIncremental;
		[SerializeField]
		private int limit = -1;
		[SerializeField]
		private bool syncToServer = true;

		public LeaderboardConfigData(string leaderboardID, string name, bool higherIsBetter, bool isIncremental, int limit = -1, bool syncToServer = true)
		{
			this.leaderboardID = leaderboardID;
			this.name = name;
			this.higherIsBetter = higherIsBetter;
			this.isIncremental = isIncremental;
			this.limit = limit;
			this.syncToServer = syncToServer;
		}

		public string LeaderboardID { get { return leaderboardID; } }
		public bool HigherIsBetter { get { return higherIsBetter; } }
		public bool IsIncremental { get { return isIncremental; } }

		/// <summary>
		/// Takes the other's settings; the ID stays.
		/// </summary>
		public void Aggregate(LeaderboardConfigData leaderboardConfigData)
		{
			name = leaderboardConfigData.name;
			higherIsBetter = leaderboardConfigData.higherIsBetter;
			isIncremental = leaderboardConfigData.isIncremental;
			limit = leaderboardConfigData.limit;
			syncToServer = leaderboardConfigData.syncToServer;
		}
	}
}
