namespace Sticky.Utils.Curves
{
	/// <summary>
	/// Helpers for straight lines; a curve can be searched against a Line.
	/// </summary>
	public static class LineUtils {
		public struct Line {
		}
	}
}
