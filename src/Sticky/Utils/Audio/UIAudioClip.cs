using System;
using UnityEngine;

namespace Sticky.Utils.Audio
{
	/// <summary>
	/// The sound that plays for one name that UIAudioEvent raises (JUMP, STOMP...).
	/// </summary>
	[Serializable]
	public class UIAudioClip
	{
		[SerializeField]
		private string audioType;

		[SerializeField]
		private AudioAsset sound;

		public string AudioType
		{
			get { return audioType; }
		}

		public AudioAsset Sound
		{
			get { return sound; }
		}
	}
}
