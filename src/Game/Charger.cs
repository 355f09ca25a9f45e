/*
 * An enemy with three states. It patrols and turns at walls and ledges. When the player is within
 * a vertical band around its feet, it winds up for a fixed time and then charges at a higher
 * speed. FixedUpdate drives movement, turning, detection and animation, and SetState applies each
 * state's sound and speed multiplier. A windup coroutine moves it from WINDUP to CHARGE.
 */
namespace Game {
	using System.Collections;
	using UnityEngine;
	using Sticky.Utils;
	using Sticky.Utils.Services;

	public class Charger : Enemy {

		private enum AI_STATES {
			PATROL,
				WINDUP,
				CHARGE
		}

		/// <summary>
		/// Although this value is serialized, SetState overwrites it: 1 on PATROL, 0 during windup
		/// and chargeSpeedMultiplier on CHARGE.
		/// </summary>
		[SerializeField]
		private float globalSpeedMultiplier = 1f;

		[SerializeField]
		private float chargeSpeedMultiplier = 2f;

		[SerializeField]
		private float windupDuration = 1.25f;

		[SerializeField]
		private string chargeAnimationName = "Run";

		[SerializeField]
		private string windUpAnimationName = "WindUp";

		[SerializeField]
		private bool playerMustBeInFront = true;

		[SerializeField]
		private bool stopOnContactWithEdges;

		private AI_STATES currentState;
		private GlobalEvents globalEvents;
		private SilenceWhenOffScreen silenceOffScreenComponent;

		protected void Awake() 
		{
			globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
			silenceOffScreenComponent = GetComponent<SilenceWhenOffScreen>();
		}

		protected override void Start() {
			base.Start();
			SetState(AI_STATES.PATROL);
			ApplyDirection();
		}

		protected override void FixedUpdate() {
			if (isDying || hasStopped) {
				return;
			}

			// During windup horizontal velocity is held at 0; the windup coroutine also sets the multiplier
			// to 0.
			if (currentState != AI_STATES.WINDUP) {
				// Example: speed 2, direction -1, speedModifier 1 and a charge multiplier of 2
				// give an x velocity of -4. Vertical velocity is kept so gravity still applies.
				rigidBody.velocity = new Vector2(speed * direction * speedModifier * globalSpeedMultiplier, rigidBody.velocity.y);
			} else {
				rigidBody.velocity = new Vector2(0f, rigidBody.velocity.y);
			}

			bool turnedAtWall = false;
			if (!isTurning) {
				Vector2 origin = rigidBody.position;
				Vector2 forwardDirection = new Vector2(direction, 0);
				// Casts 0.75 units along the facing direction against layerWall; any hit turns the
				// enemy.
				RaycastHit2D hit2D = Physics2D.Raycast(origin, forwardDirection.normalized, 0.75f, layerWall);
				if (hit2D) {
					Turn();
					turnedAtWall = true;
				}
			}

			// The ledge check is skipped in a frame that already turned at a wall. It turns once
			// the foot collider passes the ground collider's edge in the direction of travel.
			if (!turnedAtWall && canFall && groundCollider != null && !isTurning) {
				if ((footCollider.bounds.min.x < groundCollider.bounds.min.x && direction < 0) ||
						(footCollider.bounds.max.x > groundCollider.bounds.max.x && direction > 0)) {
					Turn();
				}	
			}

			if (!isTurning) {
				if (currentState == AI_STATES.PATROL) {
					if (IsOnSameHeightWithPlayer()) {
						// If playerMustBeInFront is true, only a player ahead triggers the windup.
						// If it is false, the enemy first flips to face the player and then winds
						// up.
						if (!playerMustBeInFront || PlayerIsInFront()) {
							if (!PlayerIsInFront()) {
								direction = direction * -1;
								ApplyDirection();
							}
							SetState(AI_STATES.WINDUP);
						}
					}
				}
			}

			if (!isTurning) {
				if (currentState == AI_STATES.PATROL) {
					SetAnimation(walkAnimationName);
				} else if (currentState == AI_STATES.CHARGE) {
					SetAnimation(chargeAnimationName);
				} else if (currentState == AI_STATES.WINDUP) {
					SetAnimation(windUpAnimationName);
				}
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Unlike PlaySound, this stop sound and the one in Stop are raised even when the enemy
			// is off screen.
			globalEvents.Invoke(new UIAudioEvent("CHARGER_CHARGE_STOP"));
		}

		public override void Stop()
		{
			base.Stop();
			globalEvents.Invoke(new UIAudioEvent("CHARGER_CHARGE_STOP"));
		}

		public override void Kill(bool killedByPlayer = true, bool playHitEffect = true)
		{
			if (enemyType == EnemyType.CHARGER) {
				PlaySound("CHARGER_DEATH");
			} else if (enemyType == EnemyType.CHARGER_SPIKE) {
				PlaySound("CHARGER_SPIKE_DEATH");
			}
			base.Kill(killedByPlayer, playHitEffect);
		}

		protected override void ApplyDirection() {
			// Mirrors the sprite by the sign of direction, so direction is expected to be 1 or -1.
			transform.localScale = new Vector3(direction, 1, 1);
		}

		protected override void Turn() {
			if (!isTurning) {
				base.Turn();
				// After a turn, it returns to patrol only if stopOnContactWithEdges is set or the
				// player has left the height band. Otherwise it keeps its current state and
				// continues the charge in the new direction.
				if (stopOnContactWithEdges || !IsOnSameHeightWithPlayer()) {
					SetState(AI_STATES.PATROL);
				}
			}
		}

		private void PlaySound(string audioType)
		{
			if (!silenceOffScreenComponent.IsOffScreen) {
				globalEvents.Invoke(new UIAudioEvent(audioType)); 
			}
		}

		/// <summary>
		/// Side effects run first and currentState is assigned last. Entering PATROL, including the
		/// first call from Start, raises the charge-stop sound.
		/// </summary>
		private void SetState(AI_STATES state) {
			switch (state) {
				case AI_STATES.PATROL: 
					PlaySound("CHARGER_CHARGE_STOP");
					globalSpeedMultiplier = 1f;
					break;
				case AI_STATES.WINDUP:
					if (enemyType == EnemyType.CHARGER) {
						PlaySound("CHARGER_TELEGRAPH");
					} else if (enemyType == EnemyType.CHARGER_SPIKE) {
						PlaySound("CHARGER_SPIKE_TELEGRAPH");
					}
					StartCoroutine(ExecuteWindup());
					break;
				case AI_STATES.CHARGE:
					PlaySound("CHARGER_CHARGE_START");
					globalSpeedMultiplier = chargeSpeedMultiplier;
					break;
			}
			currentState = state;
		}

		private IEnumerator ExecuteWindup() {
			globalSpeedMultiplier = 0;
			float accumulator = 0;
			// Counts frame time until windupDuration is reached. The default 1.25 s is about 75
			// frames at 60 fps. It then switches to CHARGE.
			while(accumulator < windupDuration) {
				accumulator += Time.deltaTime;
				yield return null;
			}
			SetState(AI_STATES.CHARGE);
		}

		private bool IsOnSameHeightWithPlayer() {
			float playerHeight = Player.PlayerInstance.transform.position.y;
			float footColliderHeight = footCollider.bounds.center.y;
			float footColliderOffsetTop = footColliderHeight + 2f;            
			float footColliderOffsetBottom = footCollider.bounds.center.y - 1f;            
			// The band is open at both ends, from 1 unit below to 2 units above the foot
			// collider's centre. With the centre at y = 3, the player's y must be strictly between
			// 2 and 5.
			return (playerHeight > footColliderOffsetBottom && playerHeight < footColliderOffsetTop);
		}

		private bool PlayerIsInFront() {
			Vector3 playerPosition = Player.PlayerInstance.transform.position;
			// Mathf.Sign returns 1 for 0, so a player at exactly the same x counts as in front
			// when facing right.
			return Mathf.Sign(playerPosition.x - transform.position.x) == Mathf.Sign(direction);
		}
	}
}
