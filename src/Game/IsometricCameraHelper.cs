/*
 * Tests whether a world position lies within the main camera's view rectangle, edges included, and
 * recomputes the corners at most once per frame.
 */
namespace Game
{
	public static class IsometricCameraHelper
	{
		private static UnityEngine.Vector3 bottomLeft = new UnityEngine.Vector3();
		private static UnityEngine.Vector3 topRight = new UnityEngine.Vector3();
		private static UnityEngine.Vector3 topRightOffset = new UnityEngine.Vector3();
		private static int frameUpdated;

		public static bool IsInMainCameraBounds(UnityEngine.Vector3 worldPosition)
		{
			UnityEngine.Camera mainCamera = UnityEngine.Camera.main;
			if (UnityEngine.Time.frameCount != frameUpdated)
			{
				frameUpdated = UnityEngine.Time.frameCount;
				bottomLeft = mainCamera.ViewportToWorldPoint(new UnityEngine.Vector3(0.0f, 0.0f, 0.0f));
				// The view size is measured from both viewport corners only on the first
				// calculation. Afterwards only the bottom-left corner is re-read, and the stored
				// offset gives the top-right.
				if(topRightOffset != UnityEngine.Vector3.zero)
				{
					topRight = bottomLeft + topRightOffset;
				}
				else
				{
					topRight = mainCamera.ViewportToWorldPoint(new UnityEngine.Vector3(1.0f, 1.0f, 0.0f));
					topRightOffset = topRight - bottomLeft;
				}
			}

			if (worldPosition.x > topRight.x ||
				worldPosition.x < bottomLeft.x ||
				worldPosition.y > topRight.y ||
				worldPosition.y < bottomLeft.y)
			{
				return false;
			}
			return true;
		}
	}
}
