namespace Game {
	using System;
	using Spine.Unity;
	using UnityEngine;
	using Sticky.Utils;
	using Sticky.Utils.Services;
	using Sticky.Utils.Weave;

	/// <summary>
	/// An enemy that patrols its platform, turning at walls and, if it can fall, at the platform's
	/// edges. A stomp kills it; a kill by the player raises EnemyKilledEvent.
	/// </summary>
	public class Enemy : MonoBehaviour, IEnemy {

		public event Action EnemyDiedEvent = delegate { };

		[SerializeField]
		protected EnemyType enemyType = EnemyType.GUARD;

		[SerializeField]
		protected float speed = 1f;

		[SerializeField]
		protected float direction = 1f;

		[SerializeField]
		protected bool canFall = true;

		[SerializeField]
		protected LayerMask layerWall;

		[SerializeField]
		protected Collider2D footCollider;

		[SerializeField]
		protected string walkAnimationName = "Walk";

		[SerializeField]
		private float turnDuration = 0.25f;

		[SerializeField]
		private SkeletonAnimation skeletonAnimation;

		[SerializeField]
		private GameObject hitEffectPrefab;

		protected Rigidbody2D rigidBody;
		protected Collider2D groundCollider;
		protected float speedModifier = 1f;
		protected bool isTurning;
		protected bool isDying;
		protected bool hasStopped;

		private float turnTimeLeft;
		private BoostService boostService;
		private BoostEffect coinBubbleEffect;

		public EnemyType EnemyType {
			get { return enemyType; }
		}

		public bool IsDying {
			get { return isDying; }
		}

		protected virtual void Start() {
			rigidBody = GetComponent<Rigidbody2D>();
			ApplyDirection();
			boostService = GlobalServiceLocator.Instance.Get<BoostService>();
			boostService.BoostActivatedEvent += HandleNewBoost;
			boostService.BoostDeactivatedEvent += HandleBoostEnd;
			if (boostService.IsBoostActive(BoostType.COIN_BUBBLE)) {
				HandleNewBoost(BoostType.COIN_BUBBLE, 0f);
			}
		}

		protected virtual void Update() {
			if (isTurning) {
				turnTimeLeft -= Time.deltaTime;
				isTurning = turnTimeLeft > 0f;
			}
		}

		protected virtual void FixedUpdate() {
			if (isDying || hasStopped) {
				return;
			}

			rigidBody.velocity = new Vector2(speed * direction * speedModifier, rigidBody.velocity.y);

			if (isTurning) {
				return;
			}

			if (Physics2D.Raycast(rigidBody.position, new Vector2(direction, 0), 0.75f, layerWall)) {
				Turn();
			} else if (canFall && groundCollider != null &&
					((footCollider.bounds.min.x < groundCollider.bounds.min.x && direction < 0) ||
					(footCollider.bounds.max.x > groundCollider.bounds.max.x && direction > 0))) {
				Turn();
			} else {
				SetAnimation(walkAnimationName);
			}
		}

		protected virtual void OnDestroy() {
			if (boostService != null) {
				boostService.BoostActivatedEvent -= HandleNewBoost;
				boostService.BoostDeactivatedEvent -= HandleBoostEnd;
			}
		}

		/// <summary>
		/// While the coin bubble is on, its effect is bound to this enemy, so its death sprays boost coins.
		/// </summary>
		private void HandleNewBoost(BoostType type, float duration) {
			if (type == BoostType.COIN_BUBBLE) {
				GameObject effectPrefab = GlobalServiceLocator.Instance.Get<BoostConfigService>().GetBoostWithBoostType(type).BoostConfig.PlayerFeedbackPrefab;
				coinBubbleEffect = Instantiate(effectPrefab, transform, false).GetComponent<BoostEffect>();
				coinBubbleEffect.Initialize(this, duration);
			}
		}

		private void HandleBoostEnd(BoostType type) {
			if (type == BoostType.COIN_BUBBLE && coinBubbleEffect != null) {
				coinBubbleEffect.EndBoost();
				coinBubbleEffect = null;
			}
		}

		/// <summary>
		/// The platform it lands on is the one whose edges it turns at.
		/// </summary>
		protected void OnCollisionEnter2D(Collision2D collision) {
			if (collision.collider.gameObject.CompareTag("Ground")) {
				groundCollider = collision.collider;
			}
		}

		public virtual void TakeHit() {
			Kill(true, true);
		}

		/// <summary>
		/// Only the first kill counts; the enemy is destroyed at once.
		/// </summary>
		public virtual void Kill(bool killedByPlayer = true, bool playHitEffect = true) {
			if (isDying) {
				return;
			}
			isDying = true;

			if (killedByPlayer) {
				GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new EnemyKilledEvent(enemyType));
			}
			if (playHitEffect && hitEffectPrefab != null) {
				GameObject hitEffect = Instantiate(hitEffectPrefab, transform.position, Quaternion.identity);
				// A hit effect that sprays coins gives those the rules set for this kind of enemy.
				KillCoinFX killCoinFX = hitEffect.GetComponent<KillCoinFX>();
				if (killCoinFX != null && killedByPlayer) {
					killCoinFX.SpawnCoinFX(GlobalServiceLocator.Instance.Get<RuleService>().GetIntRule(CoinsDroppedRule()).Value);
				}
			}
			EnemyDiedEvent();
			Destroy(gameObject);
		}

		/// <summary>
		/// The rule that names how many coins a kill of this kind of enemy gives.
		/// </summary>
		private string CoinsDroppedRule() {
			switch (enemyType) {
				case EnemyType.GUARD: return WeaveRuleIDs.COINS_DROPPED_GUARD;
				case EnemyType.GUARD_HELMET: return WeaveRuleIDs.COINS_DROPPED_GUARD_HELMET;
				case EnemyType.BIRD: return WeaveRuleIDs.COINS_DROPPED_BIRD;
				case EnemyType.CHARGER: return WeaveRuleIDs.COINS_DROPPED_CHARGER;
				case EnemyType.HALBERDIER: return WeaveRuleIDs.COINS_DROPPED_HALBERDIER;
				default: return WeaveRuleIDs.NONE;
			}
		}

		public virtual void Stop() {
			hasStopped = true;
			rigidBody.velocity = Vector2.zero;
		}

		public virtual void Continue() {
			hasStopped = false;
		}

		protected virtual void ApplyDirection() {
			transform.localScale = new Vector3(-direction, 1, 1);
		}

		/// <summary>
		/// Faces about; no other turn starts for turnDuration seconds.
		/// </summary>
		protected virtual void Turn() {
			direction = -direction;
			ApplyDirection();
			isTurning = true;
			turnTimeLeft = turnDuration;
		}

		protected void SetAnimation(string animationName) {
			SkeletonAnimationHelper.SetAnimation(skeletonAnimation, animationName, true);
		}
	}
}
