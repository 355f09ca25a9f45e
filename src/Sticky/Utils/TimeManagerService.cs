using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Lets several owners pause the game's time: Time.timeScale stays at zero while any owner's pause
	/// modifier is on, and returns to one when the last is removed.
	/// </summary>
	public class TimeManagerService : IService
	{
		private readonly HashSet<object> pauseModifiers = new HashSet<object>();

		public void AddPauseTimeModifier(object owner)
		{
			pauseModifiers.Add(owner);
			Apply();
		}

		public void RemoveTimeModifier(object owner)
		{
			pauseModifiers.Remove(owner);
			Apply();
		}

		private void Apply()
		{
			Time.timeScale = pauseModifiers.Count > 0 ? 0f : 1f;
		}
	}
}
