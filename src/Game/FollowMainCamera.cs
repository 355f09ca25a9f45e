/*
 * Gives this object's camera a custom depth once, then copies the main camera's position every
 * frame. When the main camera is gone, it destroys this object's whole root hierarchy.
 */
namespace Game
{
	public class FollowMainCamera : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private float customDepth;

		MainCamera mainCamera;

		protected void Start()
		{
			UnityEngine.Camera camera = GetComponent<UnityEngine.Camera>();
			camera.depth = customDepth;

			this.mainCamera = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<GameService>().MainCamera;
		}

		protected void Update()
		{
			if ( this.mainCamera == null )
			{
				UnityEngine.Object.Destroy ( this.transform.root.gameObject );
				return;
			}

			this.transform.position = this.mainCamera.transform.position;
		}
	}
}
