using UnityEngine;

namespace Spine.Unity {
	/// <summary>Implement this interface on a Unity GameObject and Components easily by creating a new component that extends MonoBehaviour and derives from this interface.</summary>
	public interface ISkeletonComponent {
		/// <summary>
		/// Exposes both the data asset and the runtime Skeleton instance.
		/// </summary>
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}
}
