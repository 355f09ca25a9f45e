namespace Sticky.Utils
{
	/// <summary>
	/// Asks for the interface sound with this name to be played or stopped, such as "GACHAPON_WON" or "STOP_ALL".
	/// </summary>
	public class UIAudioEvent : IEvent
	{
		public readonly string AudioType;

		public UIAudioEvent(string audioType)
		{
			AudioType = audioType;
		}
	}
}
