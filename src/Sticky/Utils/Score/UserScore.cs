using Sticky.Utils.Users;

namespace Sticky.Utils.Score
{
	/// <summary>
	/// A user's score on a leaderboard and its rank there (-1 when unknown).
	/// </summary>
	public class UserScore
	{
		public readonly IUser User;
		public readonly int Score;
		public readonly int Rank;

		public UserScore(IUser user, int score, int rank)
		{
			User = user;
			Score = score;
			Rank = rank;
		}
	}
}
