/*
 * Time span units whose values match LeaderboardIterationType, with Minutes as 5.
 */
namespace Sticky.Utils.Weave
{
	public enum SpanType
	{
		None = 0,
		Hours = 1,
		Days = 2,
		Weeks = 3,
		Months = 4,
		Minutes = 5,
	}
}
