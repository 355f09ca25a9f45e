namespace Sticky.Utils.Score
{
	/// <summary>
	/// Scores retrieved from a leaderboard: the top scores, the player's own (null when he has none)
	/// and the scores just better and just worse than his.
	/// </summary>
	public class HighscoreData
	{
		public readonly string LeaderboardID;
		public readonly UserScore UserScore;
		public readonly UserScore[] Scores;
		public readonly UserScore[] BetterThanYou;
		public readonly UserScore[] WorseThanYou;
		public readonly int Limit;
		public readonly int StartRank;
		public readonly bool FriendsOnly;
		/// <summary>
		/// The number of scores on the leaderboard, -1 when unknown.
		/// </summary>
		public readonly int Total;

		public HighscoreData(string leaderboardID, UserScore userScore, UserScore[] scores, UserScore[] betterThanYou, UserScore[] worseThanYou, int limit, int startRank, bool friendsOnly, int total)
		{
			LeaderboardID = leaderboardID;
			UserScore = userScore;
			Scores = scores;
			BetterThanYou = betterThanYou;
			WorseThanYou = worseThanYou;
			Limit = limit;
			StartRank = startRank;
			FriendsOnly = friendsOnly;
			Total = total;
		}

		/// <summary>
		/// The player's score, -1 when he has none.
		/// </summary>
		public int Score
		{
			get { return UserScore == null ? -1 : UserScore.Score; }
		}

		/// <summary>
		/// The player's rank, -1 when he has no score.
		/// </summary>
		public int Rank
		{
			get { return UserScore == null ? -1 : UserScore.Rank; }
		}
	}
}
