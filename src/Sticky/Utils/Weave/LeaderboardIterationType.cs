/*
 * Leaderboard iteration units. Minutes has the value 5, so the values are not ordered by duration.
 */
namespace Sticky.Utils.Weave
{
	public enum LeaderboardIterationType
	{
		None = 0,
		Hours = 1,
		Days = 2,
		Weeks = 3,
		Months = 4,
		Minutes = 5,
	}
}
