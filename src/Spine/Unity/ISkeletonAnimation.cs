using Spine;

namespace Spine.Unity {
	/// <summary>Implement this interface on a Unity GameObject and Components easily by creating a new component that extends MonoBehaviour, deriving from this interface.</summary>
	public interface ISkeletonAnimation {
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;

		void LateUpdate();

		Skeleton Skeleton { get; }
	}

	/// <summary>
	/// Handlers get the raising component, so one handler can serve several skeletons.
	/// </summary>
	public delegate void UpdateBonesDelegate(ISkeletonAnimation animatedSkeletonComponent);
}
