using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tells its object's sounds whether the object is off screen, so they stay silent there.
    /// </summary>
    public class SilenceWhenOffScreen : MonoBehaviour
    {
        /// <summary>
        /// Off screen when outside the main camera's view, or when there is no main camera.
        /// </summary>
        public bool IsOffScreen
        {
            get
            {
                if (Camera.main == null)
                {
                    return true;
                }
                Vector3 viewportPoint = Camera.main.WorldToViewportPoint(transform.position);
                return viewportPoint.x < 0f || viewportPoint.x > 1f || viewportPoint.y < 0f || viewportPoint.y > 1f;
            }
        }
    }
}
