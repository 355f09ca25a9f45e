namespace Sticky.Utils
{
	/// <summary>
	/// Raised when the player turns sound effects on or off.
	/// </summary>
	public class SFXToggleEvent : IEvent
	{
		public readonly bool sfxEnabled;

		public SFXToggleEvent(bool sfxEnabled)
		{
			this.sfxEnabled = sfxEnabled;
		}
	}
}
