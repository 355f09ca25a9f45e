using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Counts down a duration from its creation, in game time or, if asked, in unscaled time. It converts to
	/// true while it runs, so a coroutine can loop "while (timer)" and read its progress.
	/// </summary>
	public class Timer
	{
		private readonly float duration;
		private readonly bool unscaledTime;
		private readonly float startTime;

		public Timer(float duration, bool unscaledTime = false)
		{
			this.duration = duration;
			this.unscaledTime = unscaledTime;
			startTime = Now;
		}

		/// <summary>
		/// From zero at the start to one at the end.
		/// </summary>
		public float progress
		{
			get { return Mathf.Clamp01((Now - startTime) / duration); }
		}

		private float Now
		{
			get { return unscaledTime ? Time.unscaledTime : Time.time; }
		}

		public static implicit operator bool(Timer timer)
		{
			return timer.Now - timer.startTime < timer.duration;
		}
	}
}
