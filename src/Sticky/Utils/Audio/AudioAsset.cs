using UnityEngine;

namespace Sticky.Utils.Audio
{
	/// <summary>
	/// A sound of the game (a music track or a jingle) as an asset, loaded from Resources by its path.
	/// </summary>
	public class AudioAsset : ScriptableObject
	{
		[SerializeField]
		private AudioClip clip;

		public AudioClip Clip
		{
			get { return clip; }
		}
	}
}
