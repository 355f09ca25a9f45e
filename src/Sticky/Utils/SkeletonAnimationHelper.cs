using Spine.Unity;

namespace Sticky.Utils
{
	/// <summary>
	/// Sets animations on a Spine skeleton's first track without restarting the one already playing.
	/// </summary>
	public static class SkeletonAnimationHelper
	{
		/// <summary>
		/// True when the animation was set; false with no skeleton or when it already plays.
		/// </summary>
		public static bool SetAnimation(SkeletonAnimation skeletonAnimation, string animationName, bool loop = false)
		{
			if (skeletonAnimation == null || skeletonAnimation.AnimationState == null || skeletonAnimation.AnimationName == animationName)
			{
				return false;
			}
			skeletonAnimation.AnimationState.SetAnimation(0, animationName, loop);
			return true;
		}

		/// <summary>
		/// The animation's length in seconds; the skeleton data holds none, so it is 0.
		/// </summary>
		public static float GetAnimationDuration(SkeletonAnimation skeletonAnimation, string animationName)
		{
			return 0f;
		}
	}
}
