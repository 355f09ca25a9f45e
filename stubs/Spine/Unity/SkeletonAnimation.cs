// Part of the stand-in for the Spine runtime: the component that animates a skeleton. It holds its
// data asset, skeleton, animation state and time scale, and advances the state by the scaled frame
// time each update; nothing is drawn.
using UnityEngine;

namespace Spine.Unity {
	public class SkeletonAnimation : MonoBehaviour, IAnimationStateComponent {
		public SkeletonDataAsset skeletonDataAsset;
		public float timeScale = 1;

		[System.NonSerialized] public Skeleton skeleton;
		[System.NonSerialized] public AnimationState state;

		public AnimationState AnimationState { get { return state; } }

		public Skeleton Skeleton {
			get {
				Initialize(false);
				return skeleton;
			}
		}

		/// <summary>The name of the animation on track 0, or null.</summary>
		public string AnimationName { get { return state == null ? null : state.AnimationName(0); } }

		/// <summary>Builds the skeleton and its state, unless built already and not to be overwritten.</summary>
		public void Initialize (bool overwrite) {
			if (skeleton != null && !overwrite) return;
			skeleton = new Skeleton();
			state = new AnimationState();
		}

		protected void Awake () {
			Initialize(false);
		}

		protected void Update () {
			if (state != null) state.Update(Time.deltaTime * timeScale);
		}
	}
}
