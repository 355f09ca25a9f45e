using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Audio
{
	/// <summary>
	/// The interface sounds by name (an asset).
	/// </summary>
	public class UIAudioLibrary : ScriptableObject, IService
	{
		[SerializeField]
		private UIAudioClip[] sounds = new UIAudioClip[0];

		/// <summary>
		/// Null for a name that has no sound.
		/// </summary>
		public AudioAsset GetSound(string audioType)
		{
			UIAudioClip clip = System.Array.Find(sounds, sound => sound.AudioType == audioType);
			return clip == null ? null : clip.Sound;
		}
	}
}
