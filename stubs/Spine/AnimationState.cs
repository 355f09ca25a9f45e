// Part of the stand-in for the Spine runtime: the animations set on a skeleton's tracks. Nothing is
// played; with no skeleton data an animation lasts no time, so a one-shot animation completes at the
// next update while time runs, and a looping one plays on.
using System.Collections.Generic;

namespace Spine {
	public class AnimationState {
		public delegate void CompleteDelegate (AnimationState state, int trackIndex, int loopCount);

		public event CompleteDelegate Complete;

		private readonly Dictionary<int, string> animations = new Dictionary<int, string>();
		private readonly List<int> oneShots = new List<int>();

		public void SetAnimation (int trackIndex, string animationName, bool loop) {
			animations[trackIndex] = animationName;
			oneShots.Remove(trackIndex);
			if (!loop) oneShots.Add(trackIndex);
		}

		/// <summary>The name of the animation on the track, or null.</summary>
		internal string AnimationName (int trackIndex) {
			string name;
			return animations.TryGetValue(trackIndex, out name) ? name : null;
		}

		public void Update (float delta) {
			if (delta <= 0) return;
			foreach (int trackIndex in oneShots.ToArray()) {
				oneShots.Remove(trackIndex);
				if (Complete != null) Complete(this, trackIndex, 1);
			}
		}
	}
}
