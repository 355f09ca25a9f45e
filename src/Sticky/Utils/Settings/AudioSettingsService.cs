using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Settings
{
	/// <summary>
	/// The player's choice of sound: all on (the default), sound effects only, or none. It is kept in
	/// PlayerPrefs, so it holds across sessions.
	/// </summary>
	public class AudioSettingsService : IService
	{
		public enum AudioMode
		{
			OFF, ON, SFX_ONLY
		}

		private const string AUDIO_MODE_KEY = "AudioMode";

		public AudioMode CurrentSetting
		{
			get { return (AudioMode)PlayerPrefs.GetInt(AUDIO_MODE_KEY, (int)AudioMode.ON); }
			set { PlayerPrefs.SetInt(AUDIO_MODE_KEY, (int)value); }
		}
	}
}
