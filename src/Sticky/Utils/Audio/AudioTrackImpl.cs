namespace Sticky.Utils.Audio
{
	/// <summary>
	/// Plays one track at a time on its channel. Fades are not heard, so a track starts and stops at once
	/// whatever the fade's duration.
	/// </summary>
	public class AudioTrackImpl
	{
		public ChanneledAudio ChanneledAudio { get; private set; }

		public AudioTrackImpl(ChanneledAudio channeledAudio)
		{
			ChanneledAudio = channeledAudio;
		}

		/// <summary>
		/// Replaces the current track; no asset plays nothing.
		/// </summary>
		public void Play(AudioAsset audioAsset, float fadeDuration = 0f)
		{
			ChanneledAudio.Source.clip = audioAsset != null ? audioAsset.Clip : null;
			ChanneledAudio.Source.Play();
		}

		public void FadeOutAndStopCurrentTrack(float fadeDuration = 0f)
		{
			ChanneledAudio.Source.Stop();
		}

		public void Pause()
		{
			ChanneledAudio.Source.Pause();
		}

		public void Unpause()
		{
			ChanneledAudio.Source.UnPause();
		}
	}
}
