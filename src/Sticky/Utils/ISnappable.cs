namespace Sticky.Utils
{
	/// <summary>
	/// An object that its level chunk may snap into place, unless it asks to be left where it is.
	/// </summary>
	public interface ISnappable
	{
		bool IgnoreSnapping { get; }
	}
}
