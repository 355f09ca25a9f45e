/*
 * Chooses whether a position is given as a fixed value or a percentage.
 */
namespace Spine {
	public enum PositionMode {
		Fixed, Percent
	}
}
