using System.Collections.Generic;
using Sticky.Utils.Services;
using Sticky.Utils.Settings;
using UnityEngine;

namespace Sticky.Utils.Audio
{
	/// <summary>
	/// Plays the interface sound that each UIAudioEvent names, on a channel of the audio service named after it,
	/// with the sound the UIAudioLibrary gives the name. A name ending in _STOP stops the sound of its _START
	/// name and STOP_ALL stops them all. Nothing plays while the sound setting is off, and turning the sound
	/// effects off stops what plays.
	/// </summary>
	public class UIAudioService : IService
	{
		private const string STOP_ALL = "STOP_ALL";
		private const string START_SUFFIX = "_START";
		private const string STOP_SUFFIX = "_STOP";

		private readonly AudioService audioService;
		private readonly AudioSettingsService audioSettingsService;
		private readonly UIAudioLibrary library;
		private readonly Dictionary<string, AudioTrackImpl> tracks = new Dictionary<string, AudioTrackImpl>();

		public UIAudioService(AudioService audioService, GlobalEvents globalEvents, AudioSettingsService audioSettingsService, UIAudioLibrary library)
		{
			this.audioService = audioService;
			this.audioSettingsService = audioSettingsService;
			this.library = library;

			globalEvents.Subscribe<UIAudioEvent>(OnUIAudioEvent);
			globalEvents.Subscribe<SFXToggleEvent>(OnSFXToggleEvent);
		}

		private void OnUIAudioEvent(UIAudioEvent e)
		{
			AudioTrackImpl track;
			if (e.AudioType == STOP_ALL)
			{
				StopAll();
			}
			else if (e.AudioType.EndsWith(STOP_SUFFIX))
			{
				if (tracks.TryGetValue(e.AudioType.Substring(0, e.AudioType.Length - STOP_SUFFIX.Length) + START_SUFFIX, out track))
				{
					track.FadeOutAndStopCurrentTrack();
				}
			}
			else if (audioSettingsService.CurrentSetting != AudioSettingsService.AudioMode.OFF)
			{
				AudioAsset sound = library.GetSound(e.AudioType);
				if (sound == null)
				{
					Debug.LogWarning("[UIAudioService] No sound named " + e.AudioType);
					return;
				}
				if (!tracks.TryGetValue(e.AudioType, out track))
				{
					track = (AudioTrackImpl)audioService.GetOrCreate("AudioTrackImpl", e.AudioType);
					tracks[e.AudioType] = track;
				}
				track.Play(sound);
			}
		}

		private void OnSFXToggleEvent(SFXToggleEvent e)
		{
			if (!e.sfxEnabled)
			{
				StopAll();
			}
		}

		private void StopAll()
		{
			foreach (AudioTrackImpl track in tracks.Values)
			{
				track.FadeOutAndStopCurrentTrack();
			}
		}
	}
}
