namespace Sticky.Utils.Ads
{
	/// <summary>
	/// Six screen anchors, passed to banner providers when checking for or showing a banner.
	/// </summary>
	public enum AdPosition
	{
		Top,Bottom,TopLeft,TopRight,BottomLeft,BottomRight
	}
}
