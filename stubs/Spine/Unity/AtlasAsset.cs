// Part of the stand-in for the Spine runtime: the atlas asset of a skeleton; holds no atlas, so
// resetting it clears nothing.
using UnityEngine;

namespace Spine.Unity {
	public class AtlasAsset : ScriptableObject {
		public void Reset () {
		}
	}
}
