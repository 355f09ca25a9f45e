namespace Sticky.Utils
{
	/// <summary>
	/// Raised when the player turns music on or off.
	/// </summary>
	public class MusicToggleEvent : IEvent
	{
		public readonly bool musicEnabled;

		public MusicToggleEvent(bool musicEnabled)
		{
			this.musicEnabled = musicEnabled;
		}
	}
}
