namespace Sticky.Utils.Curves
{
	/// <summary>
	/// The result of a search for the closest point on a curve.
	/// </summary>
	public class CurveSearchDataset {
	}
}
