/*
 * A visual kiss that, from Awake on, glides along a screen-space curve from its spawn position
 * toward the HUD kiss position. It destroys itself when the glide ends, the game ends or the
 * camera is lost. Every destruction path runs OnDestroy, which unsubscribes from GameEndedEvent
 * and raises LadyKissedEvent with the type set through SetLadyType, so that call must come before
 * the kiss is destroyed.
 */
namespace Game
{
	public class Kiss : UnityEngine.MonoBehaviour
	{
		private Sticky.Utils.GlobalEvents globalEvents;
		private float glideDuration = 1.0f;
		private UnityEngine.Vector3 screenSpaceGlideTarget = new UnityEngine.Vector3(UnityEngine.Screen.width * .5f, UnityEngine.Screen.height * .95f, 0.0f);

		private float glideTimeAccumulator = 0.0f;
		private UnityEngine.Vector3 glideStartPosition;
		private UnityEngine.Vector3 glidePivot;
		private UnityEngine.Camera mainCamera;
		private LadyType kissedLadyType;

		protected void Awake()
		{
			// The start is read in Awake, so the spawn position must be set at instantiation.
			this.glideStartPosition = this.transform.position;
			// The pivot is always past the left screen edge, at -10% width and 35% height.
			this.glidePivot = new UnityEngine.Vector3(
				UnityEngine.Screen.width * -.1f,
				UnityEngine.Screen.height * .35f);
			this.screenSpaceGlideTarget.x = InGameHUD.GetKissPos().x;

			this.globalEvents = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<Sticky.Utils.GlobalEvents>();
			this.mainCamera = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<GameService>().MainCamera.Camera;

			this.globalEvents.Subscribe<GameEndedEvent>(this.OnGameEndedEvent);
		}

		protected void Update()
		{
			this.Glide();
		}

		protected void OnDestroy()
		{
			this.globalEvents.Unsubscribe<GameEndedEvent>(this.OnGameEndedEvent);

			this.DispatchLadyKissedEvent();
		}
		
		public void SetLadyType(LadyType ladyType)
		{
			this.kissedLadyType = ladyType;
		}
		
		private void OnGameEndedEvent(GameEndedEvent evt)
		{
			UnityEngine.Object.Destroy (this.gameObject);
		}

		private void DispatchLadyKissedEvent()
		{
			this.globalEvents.Invoke(new LadyKissedEvent(this.kissedLadyType));
		}

        private void Glide()
		{
			if (this.mainCamera == null)
			{
				UnityEngine.Object.Destroy (this.gameObject);
			}

			// percent is elapsed time over glideDuration, clamped to 0–1; at 0.5 the point is
			// 0.25·start + 0.5·pivot + 0.25·target.
			float percent = UnityEngine.Mathf.Clamp01(this.glideTimeAccumulator / this.glideDuration);

			if ( this.mainCamera == null )
			{
				UnityEngine.Object.Destroy ( this.gameObject );
				return;
			}

			UnityEngine.Vector3 start = this.mainCamera.WorldToScreenPoint(this.glideStartPosition);
			UnityEngine.Vector3 controlA = UnityEngine.Vector3.Lerp(start, this.glidePivot, percent);
			UnityEngine.Vector3 controlB = UnityEngine.Vector3.Lerp(this.glidePivot, this.screenSpaceGlideTarget, percent);

			UnityEngine.Vector3 tween = UnityEngine.Vector3.Lerp(controlA, controlB, percent);

			UnityEngine.Vector3 worldpos = this.mainCamera.ScreenToWorldPoint(tween);
			worldpos.z = 0;

			this.transform.position = worldpos;

			this.glideTimeAccumulator += UnityEngine.Time.deltaTime;
			// Destroying here also raises LadyKissedEvent through OnDestroy.
			if (this.glideTimeAccumulator > this.glideDuration)
			{
				UnityEngine.Object.Destroy(this.gameObject);
			}
		}
	}
}
