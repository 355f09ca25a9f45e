using UnityEngine;

namespace Sticky.Utils.Audio
{
	/// <summary>
	/// The AudioSource of one channel (music, ...), on a GameObject of the channel's name that outlives
	/// scenes.
	/// </summary>
	public class ChanneledAudio
	{
		public readonly AudioSource Source;

		public ChanneledAudio(string channel)
		{
			var gameObject = new GameObject(channel);
			Object.DontDestroyOnLoad(gameObject);
			Source = gameObject.AddComponent<AudioSource>();
		}

		public bool IsPlaying
		{
			get { return Source.isPlaying; }
		}
	}
}
