using System;
using System.Collections;

namespace Sticky.Utils.Tweening
{
	/// <summary>
	/// Runs a value from one end to the other over a time (unscaled) along an easing curve, as a coroutine:
	/// each frame's value goes to the step, and the last step gets the end itself.
	/// </summary>
	public static class Tween
	{
		public static IEnumerator Run(float from, float to, float duration, Func<float, float, float, float> easing, Action<float> step)
		{
			Timer timer = new Timer(duration, true);
			while (timer)
			{
				step(easing(from, to, timer.progress));
				yield return null;
			}
			step(to);
		}
	}
}
