/*
 * Drives the player character: an auto-running body that turns at walls, jumps on tap, and dies,
 * respawns, kisses or celebrates as gameplay events arrive. Update reads input and timers and
 * queues a jump, FixedUpdate applies walking, queued jumps, the hold-to-jump boost and rocket lift
 * to the Rigidbody2D, and LateUpdate stores velocity and input for the next frame. Unity collision
 * and trigger callbacks set the grounded state and immunity, and route spikes, enemies, water,
 * coins, boosts and ladies to death, shield use or pickups. Boost service events create and remove
 * the visuals shown on the player. Size, speed, gravity and jump forces come from the current
 * PlayerStateSettings, which can be eased from one state to another.
 */
using System;
using System.Collections.Generic;
using Game;
using Sticky.Utils;
using Sticky.Utils.Animations;
using Sticky.Utils.Services;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider2D))]
public class Player : MonoBehaviour
{
    /// <summary>
    /// Raised with playerDied false when a shield absorbs a hit, and with true from Die.
    /// </summary>
    public delegate void PlayerHitHandler(Player player, EnemyType enemy, bool playerDied);

    /// <summary>
    /// Both events start with an empty handler, so they can be raised without a null check.
    /// </summary>
    public event Action          PlayerJumpedEvent = () => { };
    public event PlayerHitHandler PlayerHitEvent = (player, enemy, playerDied) => { };

    /// <summary>
    /// Seconds a spike collider is ignored after it has popped a shield.
    /// </summary>
    private const float         SPIKE_SHIELD_POP_IMMUNE_TIME = 1f;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy only if it still points at this instance.
    /// </summary>
    public static Player PlayerInstance;
    /// <summary>
    /// Highest platform level at the most recent death; stays -1 until Die runs.
    /// </summary>
    public static int deathHeight = -1;

    /// <summary>
    /// Stored preference, true when unset. When true, jumps use SmallJumpForce and holding the
    /// button adds extra upward force; otherwise LargeJumpForce is used and there is no hold boost.
    /// </summary>
    public static bool SmallJumpModeEnabled {
        get => StickyPlayerPrefs.GetBool("smallJumpMode", true);
        set => StickyPlayerPrefs.Set("smallJumpMode", value);
    }

    /// <summary>
    /// While respawning the player is parented under a temporary root object, so that root's
    /// position is reported instead of the collider centre.
    /// </summary>
    public Vector3 Position => isRespawning ? transform.root.position : ColliderExtensions.GetWorldCenter(boxCollider);

    public List<EnemyType> CausesOfDeath => causesOfDeath;

    public LayerMask                                  layerGround;
    public LayerMask                                  layerWall;
    public Spine.Unity.SkeletonAnimation              skeletonAnimation;
    public bool                                       superMarioMode;
    public Transform shadow;
    /// <summary>
    /// One entry is appended for each death, so respawns build up a history.
    /// </summary>
    private List<EnemyType>                           causesOfDeath = new List<EnemyType>();
    private Rigidbody2D                               rig;
    /// <summary>
    /// Starts true so a tap before the first landing can jump.
    /// </summary>
    private bool                                      isGrounded          = true;
    private int                                       timesRespawned      = 0;

    [SerializeField] private BoxCollider2D            boxCollider;
    [SerializeField] private PlayerStateSettings[]    PlayerStateSettings;
    [SerializeField] private GameObject               jumpParticles;
    [SerializeField] private GameObject               landParticles;
    [SerializeField] private GameObject               dieParticles;
    [SerializeField] private GameObject               glowEffect;
    [SerializeField] private Animation                introAnimation;

    /// <summary>
    /// The inspector sets this flag; when it is true, Update skips HandleJump, so taps are ignored.
    /// </summary>
    [SerializeField] private float offSetHeight;
    [SerializeField] private bool _disableInput;

    private bool disableInput
    {
        get
        {
            return _disableInput;
        }
    }

    private bool godMode
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Set by Initialize; decides whether Die starts a respawn or ends the game.
    /// </summary>
    private bool shouldRespawnInsteadOfDying;

    #region Properties

    /// <summary>
    /// Cached in Awake; SetShadow shrinks the shadow from this scale as the ground gets farther
    /// away.
    /// </summary>
    private Vector3 shadowStartScale;

    /// <summary>
    /// With the limit at -1 and the accumulator at float.MaxValue, an airborne tap can't jump until
    /// an enemy stomp sets both to open a 0.15 s window.
    /// </summary>
    private float   doubleJumpTimeLimit = -1f;
    /// <summary>
    /// Seconds of hold boost used in the current jump, capped at MAX_HOLD_JUMP_TIME.
    /// </summary>
    private float   addedJumpHoldTime;
    /// <summary>
    /// Set once the button is released; the hold boost stops for the rest of that jump.
    /// </summary>
    private bool    stoppedHolding;

    /// <summary>
    /// Currentdirection is the smoothed value used for walk velocity, eased each physics step
    /// toward direction, which flips from 1 to -1 or back at walls.
    /// </summary>
    private float   Currentdirection = 1f;
    private float   direction        = 1f;

    private bool    isRespawning     = false;
    private bool    isPlaying        = true;
    private bool    isOnTrampoline;
    private bool    hasDied          = false;

    private float doubleJumpTimeAccumulator = float.MaxValue;
    private int   jumpCounter;
    private int   maxJumpsAllowed = 1;

    /// <summary>
    /// Lerp factor per FixedUpdate; going from 1 to -1, Currentdirection becomes 1 + (-2 × 0.05) =
    /// 0.9 after one step, so the turn eases through zero.
    /// </summary>
    private float   smoothDirection  = 0.05f;

    private MainCamera                          mainCamera;

    private Game.GameService                    gameService;
    private GlobalEvents                        globalEvents;
    private TopBarHeightService                 topBarHeightService;
    private PlatformSpawnService                platformSpawnService;

    /// <summary>
    /// Instance IDs of platforms already touched, so UniquePlatformTouchedEvent fires once per
    /// platform.
    /// </summary>
    private List<int> uniquePlatformIDs = new List<int>();

    /// <summary>
    /// Ground objects in contact; UpdateGrounded drops the ones that have since been destroyed.
    /// </summary>
    private List<GameObject> platformCollisionEntered = new List<GameObject>();

    /// <summary>
    /// Added to the body's y in UpdateHighestPlatformReached to turn a world height into a platform
    /// level.
    /// </summary>
    private float                               startOffset;

    private BoostService                        boostService;

    /// <summary>
    /// Velocity recorded in LateUpdate; after the player smashes an enemy it is restored so the
    /// impact doesn't slow the player.
    /// </summary>
    private Vector2 oldVelocity;
    private bool useOldVelocity;

    /// <summary>
    /// immuneUntilLanding is set by a rocket boost and cleared on landing, which starts immuneTimer
    /// at MAX_HOLD_JUMP_TIME (0.25 s). Spikes, enemies and ladies are ignored while either one is
    /// active.
    /// </summary>
    private bool immuneUntilLanding;
    private float immuneTimer = -1f;

    /// <summary>
    /// Button state from the previous frame; mid-air jumps require a fresh press, so holding
    /// through a stomp doesn't count as a new tap.
    /// </summary>
    private bool    tapInputLastFrame;

    public bool     IsGrounded { get { return isGrounded; } }

    public int      TimesRespawned { get { return timesRespawned; } }

    private int     jumpFrameCooldown;

    /// <summary>
    /// Added with startOffset when converting the body's y to a platform level.
    /// </summary>
    private float   playerHeight = 1.05f;

    private int highestPlatformHeightReached;

    private float distanceBetweenPlatforms;

    public Rigidbody2D Rigidbody => rig;

    public bool IsRespawning => isRespawning;

    /// <summary>
    /// Body y at the last jump; CanJumpThroughSpike measures a spike's height against it.
    /// </summary>
    private float startJumpY = Single.MinValue;

    #endregion

    /// <summary>
    /// One visual per boost type, keyed so a refresh or end can find and remove it; Dictionary.Add
    /// would throw if a key were added twice.
    /// </summary>
    private Dictionary<BoostType, GameObject> boostFeedbackObjects= new Dictionary<BoostType, GameObject>();
    private Dictionary<BoostType, GameObject> boostInGameObjects = new Dictionary<BoostType, GameObject>();

    /// <summary>
    /// Spike colliders mapped to seconds left of being ignored; Update counts them down and drops
    /// expired entries.
    /// </summary>
    private Dictionary<Collider2D, float> ignoreSpikeCollidersTimed = new Dictionary<Collider2D, float>();

    /// <summary>
    /// wantToJump is set in Update or by a stomp and used in the next FixedUpdate, which always
    /// clears it. seekingNextSafePlatform keeps lifting the player after a rocket ends.
    /// </summary>
    private bool                    wantToJump;
    private bool                    seekingNextSafePlatform;

    private LevelChunk              currentLevelChunk;

    private const float MAX_HOLD_JUMP_TIME = 0.25f;
    /// <summary>
    /// Force used by a trampoline bounce instead of the state's jump force.
    /// </summary>
    private float trampolineJumpForce = 1750f;

    private float jumpForce {
        get {
            return SmallJumpModeEnabled ? currentStateSettings.SmallJumpForce : currentStateSettings.LargeJumpForce;
        }
    }

    /// <summary>
    /// While a transition runs, this holds a new interpolated settings object each step, not one of
    /// the serialized entries.
    /// </summary>
    private PlayerStateSettings currentStateSettings;
    private PlayerState currentPlayerState;
    private Coroutine stateTransition;

    #region Unity Methods

    protected void Awake()
    {
        SetPlayerState(PlayerState.Normal, 0, true);

        PlayerInstance    = this;
        boxCollider         = GetComponent<BoxCollider2D>();
        // shadow must be assigned, or this throws.
        shadowStartScale    = shadow.localScale;

        distanceBetweenPlatforms = GlobalServiceLocator.Instance.Get<GameSettingsService>().DistanceBetweenPlatforms;

        gameService = GlobalServiceLocator.Instance.Get<Game.GameService>();
        globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
        topBarHeightService = GlobalServiceLocator.Instance.Get<TopBarHeightService>();
        boostService = GlobalServiceLocator.Instance.Get<BoostService>();
        boostService.BoostActivatedEvent     += HandleNewBoost;
        boostService.BoostRefreshedEvent     += HandleNewBoost;
        boostService.BoostDeactivatedEvent   += HandleBoostEnd;

        globalEvents.Subscribe<GoalReachedEvent>(HandleGoalReachedEvent);

        platformSpawnService = GlobalServiceLocator.Instance.Get<PlatformSpawnService>();
        // Start offset minus the collider height; for example, a -3 offset and a 1 unit tall
        // collider give 2.
        startOffset          = Mathf.Abs(platformSpawnService.startYOffset) - boxCollider.size.y;

        rig = GetComponent<Rigidbody2D>();

        // X scale is negated for the facing: direction 1 gives a negative x scale. Every other
        // scale update follows the same sign rule.
        this.transform.localScale = new Vector3(-direction * currentStateSettings.Scale, currentStateSettings.Scale, currentStateSettings.Scale);
    }

    /// <summary>
    /// Input and timers run per frame, while forces are applied in FixedUpdate through the
    /// wantToJump flag.
    /// </summary>
    protected void Update()
    {
        // Check ground
        UpdateGrounded();

        // Timers only advance while the game runs unpaused, so pausing freezes immunity and spike
        // ignore times.
        if (gameService.IsRunning && !gameService.IsPaused) {
            // Double jump handling
            doubleJumpTimeAccumulator += Time.deltaTime;

            // Death handling
            immuneTimer -= Time.deltaTime;

            // jump cooldown to prevent massive height jumps
            --jumpFrameCooldown;

            // Keys are copied to an array so the loop never enumerates the dictionary it writes
            // to; expired keys are collected and removed afterwards.
            List<Collider2D> toRemove = new List<Collider2D>();
            Collider2D[] ignoreSpikeCollidersTimedKeyCopy = new Collider2D[ignoreSpikeCollidersTimed.Keys.Count];
            ignoreSpikeCollidersTimed.Keys.CopyTo(ignoreSpikeCollidersTimedKeyCopy, 0);
            foreach (var key in ignoreSpikeCollidersTimedKeyCopy) {
                ignoreSpikeCollidersTimed[key] -= Time.deltaTime;
                if (ignoreSpikeCollidersTimed[key] <= 0f) {
                    toRemove.Add(key);
                }
            }
            foreach (var ignored in toRemove) {
                ignoreSpikeCollidersTimed.Remove(ignored);
            }
        }

        // set the size of the shadow
        if (shadow != null && !hasDied) {
            SetShadow();
        }

        // After death, only height tracking continues; input, gravity and animation are left alone
        // until hasDied is cleared at the end of the respawn.
        if (hasDied) { UpdateHighestPlatformReached(); return; }

        // When game is over and not died we check some stuff
        if (isPlaying && gameService.IsRunning && !gameService.IsPaused && !disableInput) {
            HandleJump();
        }

        // Releasing at any point ends the hold boost for the current jump, even if the button is
        // pressed again later.
        if (gameService.IsRunning && !gameService.IsPaused && !Input.GetMouseButton(0))
            stoppedHolding = true;

        if (!isPlaying) return;
        // Normal gravity applies whenever the body is falling or the button is up; while rising
        // with the button held, the jump hold gravity from Jump or OnCollisionExit2D stays in
        // place.
        if (rig.velocity.y <= 0 || !Input.GetMouseButton(0)) {
            rig.gravityScale = currentStateSettings.IdleGravityScale;
        }

        UpdateHighestPlatformReached();

        // Rocket and safe-platform lift keep the animation set when they began.
        if (!boostService.IsBoostActive(BoostType.ROCKET) && !seekingNextSafePlatform) {
            SetMovementAnimation();
        }
    }

    /// <summary>
    /// Physics step: either a fixed upward lift, or normal walking with jumps and the hold boost,
    /// followed by the wall check and the direction easing.
    /// </summary>
    protected void FixedUpdate()
    {
        if (isPlaying) {
            // Rocket and safe-platform lift replace the velocity with a steady 20 upward and no
            // sideways movement.
            if (boostService.IsBoostActive(BoostType.ROCKET) || seekingNextSafePlatform) {
                rig.velocity     = new Vector2(0f, 20f);
                oldVelocity     = rig.velocity;

                if (seekingNextSafePlatform) {
                    // Lift stops once the body rises above the top of the current chunk; a chunk
                    // at y 100 with 5 height levels and 2 between platforms ends it above y 110,
                    // then gives a gentler 10 upward.
                    if (rig.position.y > currentLevelChunk.transform.position.y + currentLevelChunk.HeightLevels * distanceBetweenPlatforms) {
                        seekingNextSafePlatform = false;
                        rig.velocity = new Vector2(0f, 10f);
                    }
                }

                // Updates currentLevelChunk while the body climbs.
                AssignCurrentChunk();
            } else {
                bool handledJump = false;

                // Horizontal
                rig.velocity   = new Vector2(currentStateSettings.WalkSpeed * Currentdirection, rig.velocity.y);

                // Vertical
                if (wantToJump) handledJump = InternalJump();

                // The hold boost is skipped on the step that started a jump, on trampoline
                // bounces, and once the button has been released.
                if (SmallJumpModeEnabled && !stoppedHolding && !handledJump && !isOnTrampoline) {
                    if (rig.velocity.y > 0 && Input.GetMouseButton(0)) {
                        if (addedJumpHoldTime < MAX_HOLD_JUMP_TIME) {
                            float dT = Time.fixedDeltaTime;
                            addedJumpHoldTime += Time.fixedDeltaTime;

                            // Trims the last step so the boost totals exactly 0.25 s: with a 0.02
                            // step, twelve steps reach 0.24, and the thirteenth gives 0.26, so it
                            // applies only 0.01 s of force.
                            if (addedJumpHoldTime > MAX_HOLD_JUMP_TIME)
                                dT -= addedJumpHoldTime - MAX_HOLD_JUMP_TIME;

                            Vector2 jumpOffset = Vector2.up * (dT * currentStateSettings.AddedHoldJumpForcePerSecond);
                            rig.AddForce(jumpOffset);
                        }
                    }
                }
            }

            // Direction Raycast
            if (Physics2D.Raycast(transform.position, new Vector2(direction, 0f), 1f, layerWall)) {
                // The handler is removed before it is added so repeated wall hits don't register
                // it twice; it puts the movement animation back once Turn finishes.
                if (skeletonAnimation != null) {
                    skeletonAnimation.AnimationState.Complete -= OnTurnAnimationCompletedEvent;
                    skeletonAnimation.AnimationState.Complete += OnTurnAnimationCompletedEvent;
                }

                // A wall within 1 unit in the facing direction reverses the target direction; the
                // walk speed then eases toward it through Currentdirection.
                direction *= -1f;
                SkeletonAnimationHelper.SetAnimation(skeletonAnimation, "Turn", false);
            }

            // Do visuals
            wantToJump = false;
            Currentdirection = Mathf.Lerp(Currentdirection, direction, smoothDirection);
        }
    }

    /// <summary>
    /// Runs after physics and collision callbacks, so a velocity saved here is the one from before
    /// the next frame's impacts.
    /// </summary>
    protected void LateUpdate()
    {
        if (hasDied || !isPlaying)
            return;

        // IMPORTANT SET VEHICLE SPEED
        if (useOldVelocity) {
            useOldVelocity  = false;
            rig.velocity   = oldVelocity;
        }

        oldVelocity = rig.velocity;

        // Cache the previous frame's inputs
        tapInputLastFrame    = Input.GetMouseButton(0);
    }

    /// <summary>
    /// Triggers: head colliders are ignored, ladies start a kiss, and boost and coin pickups are
    /// collected.
    /// </summary>
    protected void OnTriggerEnter2D(Collider2D other)
    {
        if (gameService.IsRunning && isPlaying) {
            if (other.gameObject.layer == LayerMask.NameToLayer("Head")) {
                return;
            }

            if (other.gameObject.layer == LayerMask.NameToLayer("Lady")) {
                Lady       lady            = other.gameObject.GetComponent<Lady>();

                // A lady is kissed once, and never during a rocket or while immune.
                if (lady.HasBeenKissed || boostService.IsBoostActive(BoostType.ROCKET) || immuneUntilLanding || immuneTimer > 0f)
                    return;

                StartCoroutine(HandleKiss(lady));
            }

            if (other.gameObject.CompareTag("Boost")) {
                BoostType type = other.GetComponent<BoostPickup>().BoostType;
                boostService.AttemptActivateBoost(type);
                other.gameObject.GetComponent<BoostPickup>().Pickup();
                // The pickup runs its own Pickup before its object is destroyed.
                Object.Destroy(other.gameObject);

            } else if (other.gameObject.CompareTag("Coin")) {
                other.gameObject.GetComponent<Coin>().PickUp();
            }
        }
    }

    /// <summary>
    /// Checked on every stay, not only on enter, so a player who remains in a spike after immunity
    /// ends still dies.
    /// </summary>
    protected void OnTriggerStay2D(Collider2D other)
    {
        if (gameService.IsRunning && isPlaying) {
            if (other.tag.Contains("Spike")) {
                if (!ignoreSpikeCollidersTimed.ContainsKey(other)) {
                    // When airborne, a spike may be passed; see CanJumpThroughSpike.
                    if (!isGrounded && CanJumpThroughSpike(other.gameObject))
                        return;

                    bool godMode = this.godMode || boostService.IsBoostActive(BoostType.ROCKET) || immuneUntilLanding || immuneTimer > 0f;

                    if (!godMode) {
                        if (boostService.IsBoostActive(BoostType.SHIELD)) {
                            PlayerHitEvent(this, EnemyType.SPIKE_TRAP, false);
                            boostService.DeactivateBoost(BoostType.SHIELD);

                            // The spike is ignored for a second, so the following stay callbacks
                            // don't kill the player right after the shield pops.
                            if (!ignoreSpikeCollidersTimed.ContainsKey(other)) {
                                ignoreSpikeCollidersTimed.Add(other, SPIKE_SHIELD_POP_IMMUNE_TIME);
                            }
                        } else {
                            Die(EnemyType.SPIKE_TRAP);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Solid contacts: water kills, enemy cars are stomped or smashed or kill, and ground and
    /// trampolines handle landing and bouncing.
    /// </summary>
    protected void OnCollisionEnter2D(Collision2D collision)
    {
        if (gameService.IsRunning && isPlaying) {
            if (collision.gameObject.CompareTag("Water")) {
                Die(EnemyType.WATER);
            }

            if (collision.gameObject.CompareTag("EnemyCar")) {
                IEnemy enemy = collision.gameObject.GetComponent<IEnemy>();

                if (enemy.IsDying) return;

                // A collider used by an effector is treated as the enemy's stompable top. Any hit
                // there is handled here and never harms the player; it only counts as a stomp when
                // the dot of the relative velocity direction with up is at least -0.1.
                if (collision.collider.usedByEffector) {
                    if (Vector2.Dot(collision.relativeVelocity.normalized, new Vector2(0f, 1f)) >= -0.1f) {
                        // A stomp opens a 0.15 s mid-air jump window and resets the jump count,
                        // which allows one extra jump.
                        doubleJumpTimeAccumulator = 0;
                        doubleJumpTimeLimit       = 0.15f;
                        jumpCounter               = 0;
                        // Rebound player off obstacle
                        rig.velocity = new Vector2(rig.velocity.x, 10f);

                        enemy.TakeHit();

                        globalEvents.Invoke(new UIAudioEvent("STOMP"));

                        // If the button is still held, the stomp turns straight into a jump on the
                        // next physics step.
                        if (Input.GetMouseButton(0) && !MouseIsOverTopBar())
                            wantToJump = true;
                    }

                    return;
                }

                // Rocket or landing immunity destroys the enemy without using a shield.
                bool godMode = this.godMode || boostService.IsBoostActive(BoostType.ROCKET) || immuneUntilLanding || immuneTimer > 0f;
                if (godMode) {
                    enemy.Kill(true, true);
                    useOldVelocity = true;
                    return;
                }

                if (boostService.IsBoostActive(BoostType.SHIELD)) {
                    boostService.DeactivateBoost(BoostType.SHIELD);
                    enemy.Kill(true, true);
                    PlayerHitEvent(this, enemy.EnemyType, false);
                    useOldVelocity = true;
                    return;
                }

                // The enemy is stopped and passed to Die, so a respawn can restart it with
                // Continue.
                enemy.Stop();
                Die(enemy.EnemyType, enemy);

            } else if (collision.collider.gameObject.CompareTag("Ground") || collision.collider.gameObject.CompareTag("Trampoline")) {
                // Instance IDs tell platform objects apart, so the touched event fires once per
                // platform even when it is hit many times.
                int platformId = collision.gameObject.GetInstanceID();

                if (!uniquePlatformIDs.Contains(platformId)) {
                    // Notify that you have played this platform
                    globalEvents.Invoke(new UniquePlatformTouchedEvent());

                    uniquePlatformIDs.Add(platformId);
                }

                if (collision.collider.gameObject.CompareTag("Ground")) {
                    // Only a top-down landing counts as grounding; side or head bumps on ground
                    // don't.
                    if (CheckIfWalkingOnPlatform(collision)) {
                        Instantiate(landParticles, transform.position, Quaternion.identity);
                        platformCollisionEntered.Add(collision.gameObject);

                        rig.gravityScale = currentStateSettings.IdleGravityScale;
                        isGrounded = true;
                        isOnTrampoline = false;
                        if (immuneUntilLanding)
                            immuneTimer = MAX_HOLD_JUMP_TIME;
                        immuneUntilLanding = false;
                    }
                } else if (collision.collider.gameObject.CompareTag("Trampoline")) {
                    // Bounces only when not moving upward, so a trampoline touched on the way up
                    // doesn't fire again.
                    if (rig.velocity.y <= 0) {
                        isOnTrampoline = true;
                        Jump(trampolineJumpForce);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps grounding and rocket landing immunity up to date while resting on ground, for example
    /// after the velocity settles.
    /// </summary>
    protected void OnCollisionStay2D(Collision2D collision)
    {
        if (CheckIfWalkingOnPlatform(collision)) {
            isGrounded = true;

            rig.gravityScale = currentStateSettings.IdleGravityScale;
            if (immuneUntilLanding)
                immuneTimer = MAX_HOLD_JUMP_TIME;
            immuneUntilLanding = false;
        }
    }

    /// <summary>
    /// Leaving any ground object clears grounded, even if another ground object is still touching.
    /// </summary>
    protected void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.collider.gameObject.CompareTag("Ground")) {
            platformCollisionEntered.Remove(collision.gameObject);
            isGrounded = false;

            rig.gravityScale = currentStateSettings.JumpHoldGravityScale;
        }
    }

    /// <summary>
    /// Undoes the subscriptions made in Awake and deactivates every configured boost type, so no
    /// boost outlives the player.
    /// </summary>
    protected void OnDestroy()
    {
        if (PlayerInstance == this)
            PlayerInstance = null;

        boostService.BoostActivatedEvent     -= HandleNewBoost;
        boostService.BoostRefreshedEvent     -= HandleNewBoost;
        boostService.BoostDeactivatedEvent   -= HandleBoostEnd;

        globalEvents.Unsubscribe<GoalReachedEvent>(HandleGoalReachedEvent);

        foreach (Boost b in GlobalServiceLocator.Instance.Get<BoostConfigService>().Boosts) {
            boostService.DeactivateBoost(b.BoostConfig.BoostType);
        }
    }

    protected void OnDrawGizmos()
    {
    }
    #endregion

    /// <summary>
    /// Starts the intro, which holds the body kinematic and stops play until the intro animation
    /// finishes.
    /// </summary>
    public void Initialize(bool shouldRespawnInsteadOfDying)
    {
        this.shouldRespawnInsteadOfDying = shouldRespawnInsteadOfDying;
        DoIntroAnimation();
    }
    public void SetImmuneTimer(float seconds)
    {
        this.immuneTimer = seconds;
    }

    public float GetAnimationDuration(string animationName)
    {
        return SkeletonAnimationHelper.GetAnimationDuration(skeletonAnimation, animationName);
    }
    /// <summary>
    /// Handles every death. It raises the hit event, shows effects, stops the body, ends the boost
    /// visuals, records the death height, and then either respawns or ends the game.
    /// </summary>
    public void Die(EnemyType causeOfDeath, IEnemy enemy = null)
    {
        PlayerHitEvent(this, causeOfDeath, true);

        Instantiate(dieParticles, transform.position, Quaternion.identity);
        causesOfDeath.Add(causeOfDeath);

        //Poof out and respawn or destroy completely
        shadow.gameObject.SetActive(false);
        wantToJump = false;
        hasDied = true;
        SkeletonAnimationHelper.SetAnimation(skeletonAnimation, "Death", false);

        // In respawn mode the game-wide death event is not sent; the run goes on.
        if (!shouldRespawnInsteadOfDying)
            globalEvents.Invoke(new PlayerDiedEvent(causeOfDeath));

        globalEvents.Invoke(new UIAudioEvent("CASANOVA_DEATH"));

        // A kinematic body with zero velocity stays still through the death animation.
        rig.isKinematic     = true;
        rig.velocity        = new Vector2(0f, 0f);

        mainCamera = FindObjectOfType<MainCamera>();
        mainCamera.DoShake();

        isPlaying = false;

        // Visuals that have a BoostEffect are asked to end themselves; the others are destroyed
        // outright.
        foreach (GameObject boostFeedbackObj in boostFeedbackObjects.Values) {
            if (boostFeedbackObj.GetComponent<BoostEffect>() != null) {
                boostFeedbackObj.GetComponent<BoostEffect>().EndBoost();
            } else {
                Destroy(boostFeedbackObj);
            }
        }

        foreach (GameObject boostInGameObject in boostInGameObjects.Values) {
            if (boostInGameObject.GetComponent<BoostEffect>() != null) {
                boostInGameObject.GetComponent<BoostEffect>().EndBoost();
            } else {
                Destroy(boostInGameObject);
            }
        }

        boostFeedbackObjects.Clear();
        boostInGameObjects.Clear();

        deathHeight = highestPlatformHeightReached;

        if (shouldRespawnInsteadOfDying) {
            StartCoroutine(PerformDelayedRespawn(enemy));
            return;
        }

        gameService.GameOver();
    }

    /// <summary>
    /// Respawn sequence: 2 s after death the player is moved to the respawn point, reset, and
    /// parented under a temporary root. After another second the intro animation plays, then the
    /// player is unparented and the root destroyed.
    /// </summary>
    private System.Collections.IEnumerator PerformDelayedRespawn(IEnemy enemy)
    {
        timesRespawned++;
        isRespawning = true;

        yield return new WaitForSeconds(2.0f);

        transform.position = PlayerRespawnPoint.CurrentRespawnPosition;

        SkeletonAnimationHelper.SetAnimation(skeletonAnimation, "JumpUp", false);

        // Clears any offset or rotation left on the skeleton's Character bone by the death
        // animation.
        Spine.Bone characterBone = skeletonAnimation.skeleton.FindBone("Character");
        characterBone.X = 0f;
        characterBone.Y = 0f;
        characterBone.Rotation = 0f;

        // Trails are cleared so the teleport doesn't leave a streak across the screen.
        TrailRenderer[] trailRenderers = GetComponentsInChildren<TrailRenderer>();
        foreach (TrailRenderer r in trailRenderers) {
            r.Clear();
        }

        GameObject respawnAnimationRootGO = new GameObject();
        respawnAnimationRootGO.name = "respawnAnimationRootGO";
        respawnAnimationRootGO.transform.position = PlayerRespawnPoint.CurrentRespawnPosition;

        // The player sits under an offset child starting 20 units below the respawn point; it
        // moves to 4 above just before the intro.
        GameObject animationOffset = new GameObject();
        animationOffset.transform.SetParent(respawnAnimationRootGO.transform);
        animationOffset.transform.localPosition = new Vector3(0, -20f, 0f);

        this.transform.SetParent(animationOffset.transform);
        this.transform.localPosition = Vector3.zero;

        Currentdirection = 1f;
        direction = 1f;
        this.transform.localScale = new Vector3(-direction * currentStateSettings.Scale, currentStateSettings.Scale, currentStateSettings.Scale);

        yield return new WaitForSeconds(1.0f);

        // The enemy that caused the death, if any, resumes only now, after the wait.
        if (enemy != null)
            enemy.Continue();

        animationOffset.transform.localPosition = new Vector3(0f, 4f, 0f);

        // Waits for the whole intro coroutine; PerformIntroAnimation restores isPlaying and the
        // non-kinematic body.
        yield return DoIntroAnimation();

        shadow.gameObject.SetActive(true);
        this.transform.SetParent(null);
        Destroy(respawnAnimationRootGO);

        isRespawning    = false;
        // hasDied is cleared last, so Update keeps skipping input and shadow updates until the
        // sequence is done.
        hasDied         = false;
    }

    /// <summary>
    /// Freezes play and physics and returns the coroutine, so callers such as the respawn can yield
    /// on it.
    /// </summary>
    private UnityEngine.Coroutine DoIntroAnimation()
    {
        rig.isKinematic = true;
        isPlaying = false;
        isGrounded = false;
        SkeletonAnimationHelper.SetAnimation(skeletonAnimation, "JumpUp", false);

        return StartCoroutine(PerformIntroAnimation());
    }
    private System.Collections.IEnumerator PerformIntroAnimation()
    {
        introAnimation.Play();

        while (introAnimation.isPlaying) {
            yield return null;
        }

        isPlaying = true;
        rig.isKinematic = false;
    }

    /// <summary>
    /// Drops platforms in the contact list that have been destroyed, so the player stops being
    /// grounded on a platform that has gone. The result is taken from the last entry checked, and
    /// an empty list leaves isGrounded as it was.
    /// </summary>
    private void UpdateGrounded()
    {
        if (isGrounded) {
            bool stillGrounded = true;
            List<GameObject> sensored = new List<GameObject>();

            foreach (var go in platformCollisionEntered) {
                if (!go) {
                    stillGrounded = false;
                    sensored.Add(go);
                    continue;
                }

                stillGrounded = true;
            }

            // Removal happens after the loop, because removing from a list while enumerating it
            // throws.
            foreach (var go in sensored) {
                platformCollisionEntered.Remove(go);
            }

            isGrounded = stillGrounded;
        }
    }

    /// <summary>
    /// The end of the level: the player is moved to the Cinematic layer, physics is frozen, the
    /// victory animation plays, and this component is disabled so its Unity update and physics
    /// callbacks stop.
    /// </summary>
    private void HandleGoalReachedEvent(GoalReachedEvent evt)
    {
        skeletonAnimation.AnimationState.Complete -= OnTurnAnimationCompletedEvent;

        globalEvents.Invoke(new UIAudioEvent("END_SCREEN"));

        int cinematicLayer = LayerMask.NameToLayer("Cinematic");
        gameObject.layer = cinematicLayer;
        // Iterating a Transform visits direct children only, so grandchildren keep their layer.
        foreach (Transform child in transform) {
            child.gameObject.layer = cinematicLayer;
        }

        isGrounded = false;

        shadow.gameObject.SetActive(false);

        Rigidbody2D rig = GetComponent<Rigidbody2D>();
        rig.isKinematic = true;
        this.rig.velocity = new Vector2(0f, 0f);

        SkeletonAnimationHelper.SetAnimation(skeletonAnimation, "Victory", false);

        // The glow is delayed 0.95 s (0.5 + 0.45).
        this.StartCoroutine(this.InstantiateGlowVFX(0.5f + 0.45f));

        this.enabled = false;
    }

    System.Collections.IEnumerator InstantiateGlowVFX(float timeToWait)
    {
        yield return new WaitForSeconds(timeToWait);

        GameObject glow = Instantiate(this.glowEffect, this.transform);

        glow.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Kiss sequence: the player faces the lady, is moved kinematically to her target point, plays
    /// the kiss, and after a second resumes with the velocity it had before.
    /// </summary>
    private System.Collections.IEnumerator HandleKiss(Lady lady)
    {
        Vector2 clampedVelocity  = new Vector2(rig.velocity.x, 0f);
        Vector3 directionToLady = (lady.transform.position - this.transform.position).FlattenY();

        // If the sideways velocity isn't heading toward the lady (dot below 1), the facing flips
        // and the coroutine waits a frame.
        if (Vector3.Dot(clampedVelocity, directionToLady) < 1f) {
            direction *= -1f;
            yield return null;
        }

        lady.StopTurning();

        Vector3 startVelocity = rig.velocity;
        rig.isKinematic       = true;
        rig.velocity          = Vector2.zero;

        isPlaying             = false;
        isGrounded            = false;

        float distance = Vector3.Distance(lady.TargetTransform.position, transform.position);
        while (distance > 0.01f) {
            Vector3 toPrincess = (lady.TargetTransform.position - transform.position);
            // Moves 20 units per second in fixed steps; with a 0.02 step that is 0.4 per
            // iteration, clamped to the remaining distance so it never overshoots.
            Vector3 movement = toPrincess.normalized * (Time.fixedDeltaTime * 20f);
            transform.position += Vector3.ClampMagnitude(movement, toPrincess.magnitude);

            yield return new WaitForSeconds(Time.fixedDeltaTime);

            distance = Vector3.Distance(lady.TargetTransform.position, transform.position);
        }

        SkeletonAnimationHelper.SetAnimation(skeletonAnimation, "Kiss", false);
        lady.PerformKiss();

        yield return new WaitForSeconds(1.0f);

        rig.isKinematic     = false;
        rig.velocity        = startVelocity;
        isPlaying           = true;
    }

    /// <summary>
    /// A ground contact counts as walking on a platform only when the body isn't rising and, for
    /// some contact point, the two colliders' bottom edges are within 0.2 units. For example,
    /// bottoms at 4.0 and 4.15 differ by 0.15 and match.
    /// </summary>
    private bool CheckIfWalkingOnPlatform(Collision2D collision)
    {
        if (rig.velocity.y > 0)
            return false;

        if (!collision.collider.gameObject.CompareTag("Ground"))
            return false;

        for (int i = 0; i < collision.contacts.Length; ++i) {
            var contact = collision.contacts[i];

            float bottom1 = ColliderExtensions.GetWorldCenter(contact.collider).y - contact.collider.bounds.extents.y;

            float bottom2 = ColliderExtensions.GetWorldCenter(contact.otherCollider).y - contact.otherCollider.bounds.extents.y;

            float difference = Mathf.Abs(bottom1 - bottom2);

            if (difference < 0.2f) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Changing state stops any running transition. A zero time applies the new settings at once;
    /// otherwise they are eased in over that time. force reapplies a state even if it is already
    /// current.
    /// </summary>
    private void SetPlayerState(PlayerState playerState, float transitionTime = 0f, bool force = false)
    {
        if (!force && currentPlayerState == playerState)
            return;

        var newSettings = GetPlayerStateSettings(playerState);
        currentPlayerState = playerState;


        if (stateTransition != null) {
            StopCoroutine(stateTransition);
        }

        stateTransition = null;

        if (transitionTime == 0f) {
            currentStateSettings = newSettings;

            skeletonAnimation.timeScale = currentStateSettings.AnimationSpeed;
        } else {
            // The old settings passed here are the current ones, which may be an interpolated
            // snapshot if an earlier transition was stopped.
            stateTransition = StartCoroutine(TransitionToState(transitionTime,
                currentStateSettings, newSettings));
        }
    }

    /// <summary>
    /// Advances progress by 0.01 / time every 0.01 s; with time 0.5 that is 0.02 per step, about 50
    /// steps. Each step builds a new settings object with every value elastically eased, then the
    /// exact target settings are applied at the end.
    /// </summary>
    private System.Collections.IEnumerator TransitionToState(float time, PlayerStateSettings oldSettings, PlayerStateSettings newSettings)
    {
        float progress = 0;
        float iterationTime = .01f;

        while (progress < 1f) {
            progress += iterationTime / time;
            yield return new WaitForSeconds(iterationTime);

            currentStateSettings = new PlayerStateSettings(newSettings.PlayerState,
                Easing.EaseInOutElastic(oldSettings.Scale, newSettings.Scale, progress),
                Easing.EaseInOutElastic(oldSettings.WalkSpeed, newSettings.WalkSpeed, progress),
                Easing.EaseInOutElastic(oldSettings.AnimationSpeed, newSettings.AnimationSpeed, progress),
                Easing.EaseInOutElastic(oldSettings.SmallJumpForce, newSettings.SmallJumpForce, progress),
                Easing.EaseInOutElastic(oldSettings.LargeJumpForce, newSettings.LargeJumpForce, progress),
                Easing.EaseInOutElastic(oldSettings.AddedHoldJumpForcePerSecond, newSettings.AddedHoldJumpForcePerSecond, progress),
                Easing.EaseInOutElastic(oldSettings.IdleGravityScale, newSettings.IdleGravityScale, progress),
                Easing.EaseInOutElastic(oldSettings.JumpHoldGravityScale, newSettings.JumpHoldGravityScale, progress)
            );

            skeletonAnimation.timeScale = currentStateSettings.AnimationSpeed;
        }

        currentStateSettings = newSettings;
        stateTransition = null;
    }

    /// <summary>
    /// Returns the first serialized entry for the state, or logs an error and returns null when
    /// there is none.
    /// </summary>
    private PlayerStateSettings GetPlayerStateSettings(PlayerState playerState)
    {
        for (int i = 0; i < PlayerStateSettings.Length; i++) {
            if (PlayerStateSettings[i].PlayerState == playerState) {
                return PlayerStateSettings[i];
            }
        }

        Logger.LogError("[Game]", this, $"Could not find size settings for player state {playerState}!", null);
        return null;
    }

    /// <summary>
    /// Converts height to a platform level and sends HeightReachedEvent only when a new maximum is
    /// reached. With a body y of 3, a start offset of 0.95 and 2 between platforms, (3 + 0.95 +
    /// 1.05) / 2 = 2.5, which floors to level 2.
    /// </summary>
    private void UpdateHighestPlatformReached()
    {
        float yPos = this.rig.position.y + startOffset + playerHeight;
        int highestPlatformReachedByYPos = Mathf.FloorToInt(yPos / distanceBetweenPlatforms);

        if (highestPlatformReachedByYPos > highestPlatformHeightReached) {
            highestPlatformHeightReached = highestPlatformReachedByYPos;
            globalEvents.Invoke(new HeightReachedEvent(highestPlatformReachedByYPos));
        }
    }

    /// <summary>
    /// Screen coordinates start at the bottom left, so the bar is the top strip; with a 1920 high
    /// screen and a 150 high bar it covers y 1770 to 1920.
    /// </summary>
    protected bool MouseIsOverTopBar()
    {
        Rect topBarRect = new Rect(0f, Screen.height - topBarHeightService.Height, Screen.width, topBarHeightService.Height);
        return topBarRect.Contains(Input.mousePosition);
    }

    private void SetShadow()
    {
        // The ray starts just above the player's position and goes 100 units down; the first
        // Ground-layer hit in the results places the shadow.
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position + Vector3.up * 0.01f, Vector3.down, 100f);

        for (int i = 0; i < hits.Length; ++i) {
            if (hits[i].collider == null)
                continue;

            if (hits[i].collider.gameObject.layer == LayerMask.NameToLayer("Ground")) {
                shadow.gameObject.SetActive(true);
                shadow.position = hits[i].point;
                // Scale is divided by the distance to the ground, clamped to at least 1, so within
                // 1 unit it is full size and at 4 units it is a quarter.
                shadow.localScale = shadowStartScale / Mathf.Clamp((Vector3.Distance(transform.position, hits[i].point)), 1, float.MaxValue);

                return;
            }
        }

        shadow.gameObject.SetActive(false);
    }

    private void SetMovementAnimation()
    {
        if (hasDied)
            return;

        // During Turn only the size is updated, keeping the current sign, so the facing doesn't
        // flip mid-turn. OnTurnAnimationCompletedEvent calls back in once Turn completes.
        if (skeletonAnimation.AnimationName == "Turn") {
            //Wait for idle/full amination to finish completly before changing it - Say Turn animation
            this.transform.localScale = new Vector3(Mathf.Sign(this.transform.localScale.x) * currentStateSettings.Scale, currentStateSettings.Scale, currentStateSettings.Scale);
            return;
        }

        if (isGrounded) {
            SkeletonAnimationHelper.SetAnimation(skeletonAnimation, "Run", true);
        } else {
            if (rig.velocity.y > 0) {
                SkeletonAnimationHelper.SetAnimation(skeletonAnimation, "JumpUp", false);
            } else {
                SkeletonAnimationHelper.SetAnimation(skeletonAnimation, "JumpDown", false);
            }
        }

        this.transform.localScale = new Vector3(-direction * currentStateSettings.Scale, currentStateSettings.Scale, currentStateSettings.Scale);
    }

    /// <summary>
    /// Turns taps into queued jumps: any tap on the ground, or a fresh mid-air tap inside the stomp
    /// window. Taps on the top bar are ignored.
    /// </summary>
    private void HandleJump()
    {
        if (boostService.IsBoostActive(BoostType.ROCKET) || !gameService.IsRunning || gameService.IsPaused) {
            return;
        }

        bool tapInput = Input.GetMouseButton(0) && !MouseIsOverTopBar();

        if (tapInput) {
            // While the button stays held on the ground, a jump is queued every frame, so the
            // player jumps again as soon as they land.
            if (isGrounded) {
                jumpCounter     = 0;
                wantToJump      = true;
                maxJumpsAllowed = 1;
            } else {
                if ( !tapInputLastFrame && (doubleJumpTimeAccumulator <= doubleJumpTimeLimit) ) {
                    wantToJump = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns false once jumpCounter has reached maxJumpsAllowed, which also lets the hold boost
    /// run on that step. Otherwise it counts the jump, resets the hold boost and raises both the
    /// game-wide and the local jump event.
    /// </summary>
    private bool InternalJump()
    {
        if (jumpCounter == maxJumpsAllowed) {
            return false;
        }

        ++jumpCounter;

        addedJumpHoldTime = 0f;
        stoppedHolding = false;

        globalEvents.Invoke(new Game.PlayerJumpedEvent());

        Jump(jumpForce);

        PlayerJumpedEvent?.Invoke();

        return true;
    }

    /// <summary>
    /// Shared by normal and trampoline jumps. Vertical velocity is zeroed before the force is
    /// added, so jump height doesn't depend on fall speed.
    /// </summary>
    private void Jump(float force)
    {
        isGrounded  = false;

        startJumpY = rig.position.y;

        globalEvents.Invoke(new UIAudioEvent("JUMP"));
        // The extra voice sound plays on about 40% of jumps.
        if (UnityEngine.Random.value > 0.6f)
            globalEvents.Invoke(new UIAudioEvent("CASANOVA_JUMP"));

        rig.gravityScale    = currentStateSettings.JumpHoldGravityScale;
        rig.velocity        = new Vector2(rig.velocity.x, 0.0f);
        rig.AddForce(Vector2.up * force);
        Instantiate(jumpParticles, transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Removes itself so it runs once per Turn.
    /// </summary>
    private void OnTurnAnimationCompletedEvent(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        skeletonAnimation.AnimationState.Complete -= OnTurnAnimationCompletedEvent;
        SetMovementAnimation();
    }

    /// <summary>
    /// Picks the first spawned chunk whose top is above the body; if none is, the previous chunk is
    /// kept.
    /// </summary>
    private void AssignCurrentChunk()
    {
        foreach (LevelChunk chunk in platformSpawnService.SpawnedChunks) {
            if (chunk.transform.position.y + chunk.HeightLevels * distanceBetweenPlatforms > rig.position.y) {
                currentLevelChunk = chunk;
                break;
            }
        }
    }

    /// <summary>
    /// Handles both activation and refresh. Any existing visuals for the type are removed first, so
    /// a refresh replaces them and Dictionary.Add doesn't meet a duplicate key.
    /// </summary>
    private void HandleNewBoost(BoostType type, float duration)
    {
        RemoveBoost(type);

        BoostConfigService configService = GlobalServiceLocator.Instance.Get<BoostConfigService>();
        GameObject playerFeedbackPrefab = configService.GetBoostWithBoostType(type).BoostConfig.PlayerFeedbackPrefab;
        GameObject boostFeedbackObj ;
        if (playerFeedbackPrefab != null) {
            boostFeedbackObj = null;
            boostFeedbackObj = Instantiate(playerFeedbackPrefab, this.transform, false);

            if (boostFeedbackObj.GetComponent<BoostEffect>() != null) {
                boostFeedbackObj.GetComponent<BoostEffect>().Initialize(this, duration);
            }

            if (type == BoostType.ROCKET) {
                // A rocket also makes the player immune until the next landing.
                immuneUntilLanding = true;

                SkeletonAnimationHelper.SetAnimation(skeletonAnimation, "JumpUp", false);
            }

            boostFeedbackObjects.Add(type, boostFeedbackObj);
        }

        GameObject ingameFeedbackPrefab = configService.GetBoostWithBoostType(type).BoostConfig.InGamePrefab;
        GameObject boostInGameObj = null;
        if (ingameFeedbackPrefab != null) {
            boostInGameObj = Instantiate(ingameFeedbackPrefab, this.transform, false);


            if (boostInGameObj.GetComponent<BoostEffect>() != null) {
                boostInGameObj.GetComponent<BoostEffect>().Initialize(this, duration);
            }

            boostInGameObjects.Add(type, boostInGameObj);
        }
    }

    private void RemoveBoost(BoostType boostType)
    {
        RemoveFeedback(boostType, boostInGameObjects);
        RemoveFeedback(boostType, boostFeedbackObjects);
    }

    /// <summary>
    /// Visuals that have a BoostEffect end through EndBoost; the others are destroyed. Either way
    /// the entry leaves the dictionary.
    /// </summary>
    private void RemoveFeedback(BoostType boostType, Dictionary<BoostType, GameObject> dict)
    {
        if (!dict.ContainsKey(boostType)) {
            return;
        }

        if (dict[boostType].GetComponent<BoostEffect>() != null) {
            dict[boostType].GetComponent<BoostEffect>().EndBoost();
            dict.Remove(boostType);
        } else {
            Destroy(dict[boostType]);
            dict.Remove(boostType);
        }
    }

    private void HandleBoostEnd(BoostType type)
    {
        RemoveBoost(type);

        // When a rocket ends, the player keeps lifting until it clears the current chunk; see
        // FixedUpdate.
        if (type == BoostType.ROCKET) {
            seekingNextSafePlatform = true;
            AssignCurrentChunk();
        }
    }

    /// <summary>
    /// A spike can be passed while airborne only if the player isn't moving against the spike's up
    /// axis, for example not falling onto an upright spike, and the spike is more than 1.5 units
    /// above the jump start. Jumping from y 2, a spike at y 4 is 2 above and is passed.
    /// </summary>
    private bool CanJumpThroughSpike(GameObject spikeCollider)
    {
        bool dotContact = Vector3.Dot(spikeCollider.transform.up, new Vector3(0f, rig.velocity.y, 0f)) < 0f;

        if (dotContact) return false;

        if ((spikeCollider.transform.position.y - startJumpY) > 1.5f) 
        {
            return true;
        }

        return false;
    }
}
