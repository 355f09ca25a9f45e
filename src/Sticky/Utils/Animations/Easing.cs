using UnityEngine;

namespace Sticky.Utils.Animations {
	/// <summary>
	/// Easing curves: each goes from "from" at t = 0 to "to" at t = 1, t being the progress.
	/// </summary>
	public static class Easing {
		public static float Linear(float from, float to, float t) {
			return from + (to - from) * t;
		}

		public static float EaseInQuart(float from, float to, float t) {
			return from + (to - from) * t * t * t * t;
		}

		public static float EaseOutExpo(float from, float to, float t) {
			return t >= 1f ? to : from + (to - from) * (1f - Mathf.Pow(2f, -10f * t));
		}

		/// <summary>
		/// Overshoots and springs back around both ends.
		/// </summary>
		public static float EaseInOutElastic(float from, float to, float t) {
			if (t <= 0f || t >= 1f) {
				return t <= 0f ? from : to;
			}
			float wave = Mathf.Sin((20f * t - 11.125f) * (2f * Mathf.PI / 4.5f));
			float eased = t < 0.5f ? -Mathf.Pow(2f, 20f * t - 10f) * wave / 2f : Mathf.Pow(2f, -20f * t + 10f) * wave / 2f + 1f;
			return from + (to - from) * eased;
		}
	}
}
