using Sticky.Utils.Services;
using UnityEngine.Audio;

namespace Sticky.Utils.Audio
{
	/// <summary>
	/// Holds the game's main mixer, whose snapshots set the mix.
	/// </summary>
	public class AudioMixerService : IService
	{
		private readonly AudioMixer mainMixer = new AudioMixer();

		public AudioMixer MainMixer
		{
			get { return mainMixer; }
		}
	}
}
