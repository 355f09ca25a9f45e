using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using Sticky.Utils.Score;
using Sticky.Utils;
using Logger = Sticky.Utils.Logger;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Leaderboard view whose ID comes from a static field, which must be set before the view
	/// loads.
	/// </summary>
	public class TournamentLeaderboardUI : LeaderboardUI
	{
		/// <summary>
		/// The specific leaderboard ID to use for this tournament.
		/// </summary>
		public static string LeaderboardID;

		protected override string leaderboardID { get { return LeaderboardID; } }
	}
}
