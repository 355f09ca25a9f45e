namespace Sticky.Utils
{
	/// <summary>
	/// A callback told whether something is now interactive.
	/// </summary>
	public delegate void OnInteractivityChangedHandler(bool isInteractive);
}
