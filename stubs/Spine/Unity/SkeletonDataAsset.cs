// Part of the stand-in for the Spine runtime: the data asset a skeleton is built from; holds its
// atlases and no skeleton data, so resetting it clears nothing.
using UnityEngine;

namespace Spine.Unity {
	public class SkeletonDataAsset : ScriptableObject {
		public AtlasAsset[] atlasAssets = new AtlasAsset[0];

		public void Reset () {
		}
	}
}
