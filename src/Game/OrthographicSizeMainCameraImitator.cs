/*
 * Copies the main camera's orthographic size onto this object's Camera every frame so both keep
 * the same zoom; the main camera is looked up once in Awake.
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    public class OrthographicSizeMainCameraImitator : MonoBehaviour
    {
        private Camera cameraComponent;
        private Camera mainCamera;

        protected void Awake()
        {
            this.mainCamera = GlobalServiceLocator.Instance.Get<GameService>().MainCamera.Camera;
            this.cameraComponent = GetComponent<Camera>();
        }

        protected void Update()
        {
            this.cameraComponent.orthographicSize = this.mainCamera.orthographicSize;
        }
    }
}
