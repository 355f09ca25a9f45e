/*
 * Moves background pieces by a per-axis fraction of the main camera's movement to give a parallax
 * effect, and can scale a sprite to cover the screen. Initialize must be called with the camera
 * before anything moves; it reparents the piece under a shared "Parallax Elements" object and
 * records both start positions. Update then offsets the piece from its start and destroys it once
 * it falls too far below the camera. The last piece to be destroyed also removes the shared
 * parent.
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    public class ParrallaxBackground : MonoBehaviour
    {
        private static Transform _parallaxTransform;

        /// <summary>
        /// Reference to the sprite renderer to modify size in stretchToFullScreen mode.
        /// </summary>
        [SerializeField]
        private SpriteRenderer spriteRenderer;

        [SerializeField]
        private Vector3 movementFactor;
        private Camera mainCamera;
        private Vector3 cameraStartPosition;
        private Vector3 startPosition;
        private Transform thisTransform;

        /// <summary>
        /// Whether the background is scaled to fill the whole screen.
        /// </summary>
        [SerializeField]
        private bool stretchToFullScreen;

        [SerializeField]
        private float destroyCameraYOffset = 100f;

        [SerializeField]
        private Vector3 maxPosition;

        /// <summary>
        /// Created lazily on first access and shared by every instance through the static field.
        /// </summary>
        private static Transform parallaxTransform
        {
            get
            {
                if (_parallaxTransform == null)
                {
                    var obj = new GameObject();
                    obj.name = "Parallax Elements";
                    _parallaxTransform = obj.transform;
                }

                return _parallaxTransform;
            }
        }

        protected void OnDestroy()
        {
            // Only the last remaining child removes the parent, and clearing the static field lets
            // the next Initialize create a fresh one.
            if(_parallaxTransform != null && base.transform.parent == _parallaxTransform && _parallaxTransform.childCount == 1)
            {
                Destroy(_parallaxTransform.gameObject);
                _parallaxTransform = null;
            }  
        }

        protected void Update()
        {
            if (mainCamera == null)
            {
                return;
            }

            Vector3 translation = (mainCamera.transform.position - this.cameraStartPosition);
            Vector3 appliedTranslation = Vector3.Scale(translation, this.movementFactor);
            this.thisTransform.position = this.startPosition + appliedTranslation;

            // The check is one-sided: only a piece more than destroyCameraYOffset below the camera
            // is destroyed.
            if (mainCamera.transform.position.y - this.thisTransform.position.y > destroyCameraYOffset)
            {
                Destroy(gameObject);
            }
        }

        public void Initialize(Camera mainCamera)
        {
            this.mainCamera = mainCamera;

            var cameraPos = this.mainCamera.transform.position;

            // worldPositionStays is true, so reparenting keeps the piece in place and
            // startPosition below is still its world position.
            base.transform.SetParent(parallaxTransform, true);

            this.thisTransform = base.transform;

            this.cameraStartPosition = cameraPos;

            this.startPosition = this.thisTransform.position;

            if (this.stretchToFullScreen)
            {
                float orthographicHeight = this.mainCamera.orthographicSize * 2;

                // Width follows the screen aspect: orthographic size 5 on a 1920x1080 screen gives
                // height 10 and width about 17.8, so a 4-unit-wide sprite gets an x scale of about
                // 4.4.
                float orthographicWidth = orthographicHeight / Screen.height * Screen.width;

                this.transform.localScale = new Vector3(orthographicWidth / spriteRenderer.sprite.bounds.size.x, orthographicHeight / spriteRenderer.sprite.bounds.size.y, 1);
            }
        }
    }
}
