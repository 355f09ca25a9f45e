/*
 * Whether a range is measured by rank, score or percentage.
 */
namespace Sticky.Utils.Weave
{
	public enum RangedType
	{
		rank = 0,
		score = 1,
		percentage = 2,
	}
}
