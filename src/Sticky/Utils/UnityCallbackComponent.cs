using System;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Passes Unity's per-frame and application callbacks on as events, for classes that are not MonoBehaviours.
	/// </summary>
	public class UnityCallbackComponent : MonoBehaviour
	{
		public event Action UpdateEvent;
		public event Action<bool> ApplicationPauseEvent;

		private void Update()
		{
			if (UpdateEvent != null)
			{
				UpdateEvent();
			}
		}

		private void OnApplicationPause(bool paused)
		{
			if (ApplicationPauseEvent != null)
			{
				ApplicationPauseEvent(paused);
			}
		}
	}
}
