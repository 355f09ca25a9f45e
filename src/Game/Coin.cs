/*
 * A pooled pickup coin. PickUp, or a direct StartGliding call, disables the collider and puts the
 * coin into a glide state, and each running-game Update then moves it along a screen-space curve
 * toward the HUD coin position. When the glide time runs out, the coin adds its count to the
 * inventory and returns itself to the pool, which notifies every ReturnToPoolHandler subscriber.
 * The pool drives BecomeActive, Reset and ReturnToPool, while Initialize reparents and re-enables
 * a reused coin. Services are looked up once in Awake, so they must be registered before any coin
 * is created.
 */
namespace Game
{
	public class Coin
	    : UnityEngine.MonoBehaviour
	    , Sticky.Utils.IPoolableObject
	{
		[UnityEngine.SerializeField]
		private float glideDuration = 1.0f;

		[UnityEngine.SerializeField]
		private UnityEngine.AudioClip soundCollectCoin;

		[UnityEngine.SerializeField]
		private UnityEngine.ParticleSystem particleFXSystem;

		[UnityEngine.SerializeField]
		protected UnityEngine.Collider2D pickupCollider;

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject coinParticles;

		protected Sticky.Utils.Weave.RuleService ruleService;
		private Sticky.Utils.GlobalEvents globalEvents;
		private GameService gameService;
		private InventoryService inventoryService;

		/// <summary>
		/// Y is fixed at 95% of the screen height read when the coin is constructed; x is replaced
		/// in StartGliding.
		/// </summary>
		private UnityEngine.Vector3 screenSpaceGlideTarget = new UnityEngine.Vector3(UnityEngine.Screen.width * .5f, UnityEngine.Screen.height * .95f, 0.0f);
		private UnityEngine.Vector3 glideStartPosition;
		private UnityEngine.Vector3 glidePivot;
		private float glideTimeAccumulator = 0.0f;
		private int coinsToAdd = 1;
		private bool isInPool = true;

		/// <summary>
		/// READY_FOR_PICKUP accepts PickUp; GLIDING ignores it until the glide finishes.
		/// </summary>
		private INTERNAL_STATES currentState = INTERNAL_STATES.READY_FOR_PICKUP;
		private enum INTERNAL_STATES
		{
			READY_FOR_PICKUP,
			GLIDING
		}

		protected virtual void Awake()
		{
			this.ruleService = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<Sticky.Utils.Weave.RuleService>();
			this.globalEvents = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<Sticky.Utils.GlobalEvents>();
			this.gameService = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<GameService>();
			this.inventoryService = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<InventoryService>();
		}

		protected virtual void Update()
		{
			if (!this.gameService.IsRunning) return; // - Don't run update if game isn't running

			this.HandleGlide();
		}

		#region Public Methods

		public void Initialize(UnityEngine.Transform parent)
		{
			// Stopping before playing restarts the effect from its beginning on a reused coin.
			this.particleFXSystem.Stop();
			this.particleFXSystem.Play();

			this.transform.SetParent(parent, false);
			this.pickupCollider.enabled = true;
			this.gameObject.SetLayerRecursively(0);
		}


		public virtual void PickUp()
		{
			// Guards against a second pickup while the coin is already gliding.
			if (this.currentState != INTERNAL_STATES.READY_FOR_PICKUP) return;

			this.globalEvents.Invoke(new Sticky.Utils.UIAudioEvent("PICKUP_COIN"));
			this.globalEvents.Invoke(new CoinPickedUpEvent(1));

			UnityEngine.Object.Instantiate(
				this.coinParticles,
				this.transform.position,
				UnityEngine.Quaternion.identity);

			this.StartGliding(1);
		}


		public void StartGliding(int coinsToAdd)
		{
			this.coinsToAdd = coinsToAdd;
			this.currentState = INTERNAL_STATES.GLIDING;

			this.glideStartPosition = this.transform.position;

			this.glideTimeAccumulator = 0;
			// Disabled so the gliding coin cannot trigger further pickups; Reset and Initialize
			// turn it back on.
			this.pickupCollider.enabled = false;

			this.screenSpaceGlideTarget.x = CoinUpdaterV4.GetCoinPos().x;
			// The pivot goes to the opposite side of the HUD coin. A coin to its right curves out
			// past the left screen edge (-10% width); otherwise it curves past the right edge
			// (110% width). Both pivots sit at 35% height.
			if ( this.gameService.MainCamera.Camera.WorldToScreenPoint(this.transform.position).x
				> CoinUpdaterV4.GetCoinPos().x )
			{
				this.glidePivot = new UnityEngine.Vector3(
					UnityEngine.Screen.width * -.1f,
					UnityEngine.Screen.height * .35f);
			}
			else
			{
				this.glidePivot = new UnityEngine.Vector3(
				UnityEngine.Screen.width * 1.1f,
				UnityEngine.Screen.height * .35f);
			}
		}

		#endregion


		#region Pickup

		protected virtual void OnEnd()
		{
			this.ReturnToPool();
		}
		#endregion


		#region Glide

		private void HandleGlide()
		{
			if (this.currentState != INTERNAL_STATES.GLIDING) return;

			var camera = this.gameService.MainCamera.Camera;
			if (camera == null) return;

			// With glideDuration 1 and 0.5 s elapsed, percent is 0.5, and the nested lerps below
			// give 0.25·start + 0.5·pivot + 0.25·target, a quadratic Bézier point.
			float percent = UnityEngine.Mathf.Clamp01(this.glideTimeAccumulator / this.glideDuration);

			// The start is stored in world space and reprojected every frame, so the curve follows
			// camera movement.
			UnityEngine.Vector3 start = camera.WorldToScreenPoint(this.glideStartPosition);
			UnityEngine.Vector3 controlA = UnityEngine.Vector3.Lerp(start, this.glidePivot, percent);
			UnityEngine.Vector3 controlB = UnityEngine.Vector3.Lerp(this.glidePivot, this.screenSpaceGlideTarget, percent);

			UnityEngine.Vector3 tween = UnityEngine.Vector3.Lerp(controlA, controlB, percent);

			UnityEngine.Vector3 worldpos = camera.ScreenToWorldPoint(tween);
			worldpos.z = 0;

			this.transform.position = worldpos;

			// Only running-game frames reach here, so the glide pauses with the game; it ends on
			// the first frame the total passes glideDuration.
			this.glideTimeAccumulator += UnityEngine.Time.deltaTime;
			if (this.glideTimeAccumulator > this.glideDuration)
			{
				// The state is reset before the coin returns to the pool, so a reused coin can be
				// picked up again.
				this.currentState = INTERNAL_STATES.READY_FOR_PICKUP;

				this.inventoryService.AttemptAddItemQuantity(
					"coin",
					this.coinsToAdd,
					new Sticky.Utils.Weave.ItemGainData("PICK_UP"));

				this.OnEnd();
			}
		}
		#endregion Glide


		#region IPoolableObject
		public bool IsInPool { get { return this.isInPool; } }


		/// <summary>
		/// Starts as an empty lambda so that ReturnToPool can invoke it with no subscribers.
		/// </summary>
		private System.Action<Sticky.Utils.IPoolableObject> onReturnedToPoolHandler = a => { };
		public event System.Action<Sticky.Utils.IPoolableObject> ReturnToPoolHandler
		{
			add { this.onReturnedToPoolHandler += value; }
			remove { this.onReturnedToPoolHandler -= value; }
		}


		/// <summary>
		/// Performed when the object is re add to the active objects.
		/// </summary>
		public void Reset()
		{
			gameObject.SetActive(true);
			pickupCollider.enabled = true;
			transform.gameObject.SetLayerRecursively(0);
		}

		
		public void BecomeActive()
		{
			// isInPool starts true and is cleared only here; ReturnToPool sets it again.
			isInPool = false;
			gameObject.SetActive(true);
		}
		public void BecomeInactive()
		{
			gameObject.SetActive(false);
		}
		public void ReturnToPool()
		{
			isInPool = true;
			gameObject.SetActive(false);
			this.onReturnedToPoolHandler(this);
		}
		public void DestroyForever()
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		#endregion IPoolableObject
	}
}
