/*
 * Moves an object by a per-axis fraction of the main camera's displacement since Start, and
 * destroys it once it drifts too far vertically from the camera.
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    public class MoveWithCamera : MonoBehaviour
    {
        [SerializeField]
        private Vector3 movementFactor;
        private Vector3 cameraStartPosition;
        private Vector3 startPosition;

        [SerializeField]
        private float destroyCameraYOffset = 100f;

        protected void Start()
        {
            cameraStartPosition = GlobalServiceLocator.Instance.Get<GameService>().MainCamera.transform.position;
            startPosition = transform.position;
        }

        protected void Update()
        {
            if (GlobalServiceLocator.Instance.Get<GameService>().MainCamera != null)
            {
                Vector3 translation = (GlobalServiceLocator.Instance.Get<GameService>().MainCamera.transform.position - cameraStartPosition);
                // Per-axis scaling: with movementFactor (0, 0.5, 0), a camera rise of 10 units
                // moves the object up 5.
                Vector3 appliedTranslation = Vector3.Scale(translation, movementFactor);
                transform.position = startPosition + appliedTranslation;

                // The distance is absolute, so the object is destroyed when it is more than
                // destroyCameraYOffset either above or below the camera.
                if (Mathf.Abs(transform.position.y - GlobalServiceLocator.Instance.Get<GameService>().MainCamera.transform.position.y) > destroyCameraYOffset)
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
