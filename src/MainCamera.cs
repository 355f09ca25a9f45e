using System.Collections;
using Game;
using Sticky.Utils;
using Sticky.Utils.Animations;
using UnityEngine;

/// <summary>
/// Main game camera, control camera movement as well 
/// </summary>
public class MainCamera : MonoBehaviour
{
    /// <summary>
    /// Main camera.
    /// </summary>
    [SerializeField]
    private Camera cameraRef;

    /// <summary>
    /// Rigid body component.
    /// </summary>
    [SerializeField]
    private Rigidbody2D rigidBody2D;

    /// <summary>
    /// the X distance of the Player and Camera
    /// </summary>
    [Header("Camera Follow")]
    [Tooltip("the X distance of the Player and Camera")]
    public float offsetY = 4f;

    /// <summary>
    /// The camera shake position level, on/off the movement
    /// </summary>
    [Header("Camera Shake")]
    public bool shakePosition = false;

    /// <summary>
    /// The camera shake rotation level, on/off the fake-movement
    /// </summary>
    public bool shakeRotation = false;

    /// <summary>
    /// The shake intensity for the camera
    /// </summary>
    public float shakeIntensity = 0.5f;

    /// <summary>
    /// The shake intensity decay for the camera, lower = less time shacking
    /// </summary>
    public float shakeDecay = 0.02f;

    /// <summary>
    /// The top max margin already calculated
    /// </summary>
    [SerializeField]
    private float topMaxMargin = 0.75f;

    /// <summary>
    /// The top start movement margin already calculated
    /// </summary>
    [SerializeField]
    private float topStartMoveMargin = 0.3f;

    /// <summary>
    /// The bottom max margin already calculated
    /// </summary>
    [SerializeField]
    private float bottomMaxMargin = 0.2f;

    /// <summary>
    /// The bottom start movement margin already calculated
    /// </summary>
    [SerializeField]
    private float bottomStartMoveMargin = 0.25f;

    /// <summary>
    /// The prefab that will be instantiated
    /// </summary>
    [SerializeField]
    private GameObject cinematicCamera;

    /// <summary>
    /// The original position of the camera
    /// </summary>
    private Vector3 OriginalPos;

    /// <summary>
    /// The original rotation of the camera
    /// </summary>
    private Quaternion OriginalRot;

    /// <summary>
    /// if shakeable its already shaking?
    /// </summary>
    private bool isShakeRunning = false;

    /// <summary>
    /// if movement is pausing, basically if track following is moving
    /// </summary>
    private bool isPausing = false;

    /// <summary>
    /// True from the goal-reached handler onward; nothing shown clears it, so normal following
    /// stays off after a goal.
    /// </summary>
    private bool isPanning = false;

    private GlobalEvents globalEvents;

    /// <summary>
    /// Reference to the camera.
    /// </summary>
    /// <value>The camera.</value>
    public Camera Camera
    {
        get { return this.cameraRef; }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected void Awake()
    {
        // The service locator must already hold GlobalEvents when this Awake runs.
        this.globalEvents = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<GlobalEvents>();
        globalEvents.Subscribe<GoalReachedEvent>(this.HandleGoalReachedEvent);
    }

    /// <summary>
    /// Handles the movement of the camera depending on the position of the player.
    /// </summary>
    protected void FixedUpdate()
    {
        // Following yields to shake, timed pause and goal pan, because those move the body
        // themselves and would be overwritten.
        if (this.isShakeRunning == false && this.isPausing == false && this.isPanning == false)
        {
            // Get player's transform.
            Player player = Player.PlayerInstance;
            // Widths of the soft zones in viewport units; with the defaults, top is 0.75 - 0.3 =
            // 0.45 and bottom is 0.25 - 0.2 = 0.05.
            float topHalfDistance = this.topMaxMargin - this.topStartMoveMargin;
            float bottomHalfDistance = this.bottomStartMoveMargin - this.bottomMaxMargin;

            // WorldToViewportPoint gives y from 0 at the bottom of the screen to 1 at the top, so
            // the margins are screen fractions.
            var playerTransform = player.Position;
            var playerScreenPos = this.cameraRef.WorldToViewportPoint(playerTransform);

            // if the player is not respawning, snap the camera to keep the player inside the max margins
            if (!player.IsRespawning)
            {
                // Move the camera to the player's y position offset by the top margin
                if (playerScreenPos.y > this.topMaxMargin)
                {
                    // World y of the top hard margin; shifting by the player's distance past it
                    // puts the player exactly on the margin this step.
                    var percentHeightWorldPos = cameraRef.ViewportToWorldPoint(new Vector3(0.5f, topMaxMargin, 0));
                    this.rigidBody2D.MovePosition(new Vector3(
                        this.rigidBody2D.transform.position.x,
                        this.rigidBody2D.transform.position.y + (playerTransform.y - percentHeightWorldPos.y),
                        this.rigidBody2D.transform.position.z));
                    // Return so the soft lerp below does not also move the body in the same step.
                    return;
                }

                // Move the camera to the player's y position offset by the bottom margin
                if (playerScreenPos.y < this.bottomMaxMargin)
                {
                    // Same hard snap for the bottom margin, so a falling player never leaves
                    // through the bottom edge.
                    var percentHeightWorldPos = cameraRef.ViewportToWorldPoint(new Vector3(0.5f, bottomMaxMargin, 0));
                    this.rigidBody2D.MovePosition(new Vector3(
                        this.rigidBody2D.transform.position.x,
                        this.rigidBody2D.transform.position.y + (playerTransform.y - percentHeightWorldPos.y),
                        this.rigidBody2D.transform.position.z));
                    return;
                }
            }

            // Vector3.zero doubles as "no target", so a real target at the exact world origin
            // would be skipped.
            Vector3 newPos = Vector3.zero;
            float lerp = 0;

            // With the defaults the soft zones overlap between 0.25 and 0.3; the top branch is
            // tested first and wins there.
            if (playerScreenPos.y > this.topStartMoveMargin)
            {
                // Calculate a new postion depending on the top margin
                newPos = new Vector3(this.rigidBody2D.transform.position.x, this.cameraRef.ViewportToWorldPoint(new Vector3(0.5f, topMaxMargin, 0)).y, this.rigidBody2D.transform.position.z);

                // Calculate the lerp progress based on the current player screen pos - the start margin position, then normalize it between 0 and 1
                lerp = Mathf.Min((playerScreenPos.y - this.topStartMoveMargin) / topHalfDistance, 1f);
            }
            else if (playerScreenPos.y < this.bottomStartMoveMargin)
            {
                // Calculate a new postion depending on the bottom margin
                newPos = new Vector3(rigidBody2D.transform.position.x, cameraRef.ViewportToWorldPoint(new Vector3(0.5f, bottomMaxMargin, 0)).y, rigidBody2D.transform.position.z);

                // Get the reverse lerp for the bottom margin calculation
                lerp = Mathf.Min((this.bottomStartMoveMargin - playerScreenPos.y) / bottomHalfDistance, 1f);
            }

            if (newPos != Vector3.zero)
            {
                // The lerp factor scales with time; e.g. lerp 1 at a 0.02 step moves 6% of the way
                // to the target this step.
                this.rigidBody2D.MovePosition(Vector3.Lerp(this.rigidBody2D.transform.position, newPos, lerp * 3f * Time.deltaTime));
            }
        }
    }

    /// <summary>
    /// Unsubscribes from the goal reached event.
    /// </summary>
    protected void OnDestroy()
    {
        // Pairs with the subscription in Awake so the event bus drops the handler of a destroyed
        // camera.
        globalEvents.Unsubscribe<GoalReachedEvent>(this.HandleGoalReachedEvent);
    }

    /// <summary>
    /// Pauses the movement of the camera for seconds.
    /// </summary>
    /// <param name="duration">Duration.</param>
    public void PauseMovement(float duration)
    {
        // Overlapping calls each start their own timer, and the first to finish clears the flag.
        this.isPausing = true;
        StartCoroutine(WaitForPause(duration));
    }

    /// <summary>
    /// Stores the pose to shake around; a call during a running shake overwrites it while that
    /// shake keeps going.
    /// </summary>
    public void DoShake()
    {
        //Store the original transform values
        OriginalPos = transform.position;
        OriginalRot = transform.rotation;
        // Started by name, so the coroutine method name must stay ProcessShake.
        StartCoroutine("ProcessShake");
    }

    protected IEnumerator WaitForPause(float duration)
    {
        yield return new WaitForSeconds(duration);
        this.isPausing = false;
    }

    /// <summary>
    /// The main coroutine that allow the camera to "shake", alter and change the position and rotation
    /// </summary>
    /// <returns>The coroutine</returns>
    protected IEnumerator ProcessShake()
    {
        // A second coroutine started during a shake ends at once here instead of stacking.
        if (!isShakeRunning)
        {
            isShakeRunning = true;

            float currentShakeIntensity = shakeIntensity;
            // Runs about intensity / decay frames; the defaults give 0.5 / 0.02 = 25 frames. A
            // decay of zero or less never ends.
            while (currentShakeIntensity > 0)
            {
                //Shake the local position randomly
                if (shakePosition)
                {
                    transform.position = OriginalPos + Random.insideUnitSphere * currentShakeIntensity;
                }

                //Shake the local rotation randomly
                if (shakeRotation)
                {
                    // Offsets raw quaternion parts without normalizing, so this is a rough jitter,
                    // not an exact rotation.
                    transform.rotation = new Quaternion(
                        OriginalRot.x + UnityEngine.Random.Range(-currentShakeIntensity, currentShakeIntensity) * .2f,
                        OriginalRot.y + UnityEngine.Random.Range(-currentShakeIntensity, currentShakeIntensity) * .2f,
                        OriginalRot.z + UnityEngine.Random.Range(-currentShakeIntensity, currentShakeIntensity) * .2f,
                        OriginalRot.w + UnityEngine.Random.Range(-currentShakeIntensity, currentShakeIntensity) * .2f);
                }

                //decay the paramenters of the shake
                currentShakeIntensity -= shakeDecay;

                yield return null;
            }

            isShakeRunning = false;

            // Afterwards x goes back to 0 and y keeps the last shaken value, so the camera is
            // assumed to sit at x 0.
            this.rigidBody2D.MovePosition(new Vector3(0, transform.position.y, transform.position.z));
        }
    }

    private void HandleGoalReachedEvent(GoalReachedEvent evt)
    {
        isPanning = true;
        // The cinematic prefab must carry a GoalReachedScreen component, or the next call throws.
        var evtObj = Instantiate(cinematicCamera, transform.position, Quaternion.identity);
        var cinematicEvt = evtObj.GetComponent<GoalReachedScreen>();
        cinematicEvt.Initialize(0.95000005f);
        // Waits 0.8 s, then pans and zooms over 0.15 s toward orthographic size 2.
        StartCoroutine(PanCamera(0.8f, 0.15f, 2f));
    }

    private IEnumerator PanCamera(float timeToWait, float timeToPerform, float sizeGoal)
    {
        yield return new WaitForSeconds(timeToWait);

        var player = Player.PlayerInstance;
        var camera = GetComponent<Camera>();
        // Time advances by this fixed step per wait, not by real frame time; 0.15 / 0.015 gives
        // about 10 steps.
        var updateTime = 0.015f;
        var goalPos = player.transform.position;
        var currentPos = rigidBody2D.transform.position;
        var coroutineTime = 0f;
        var startOrthograhpicsSize = camera.orthographicSize;
        var progress = 0f;

        // Progress stops just below 1, so the final pose is close to but not exactly on the player
        // or size 2.
        while (coroutineTime < timeToPerform)
        {
            progress = coroutineTime / timeToPerform;
            float posX = Easing.Linear(currentPos.x, goalPos.x, progress);
            float posY = Easing.Linear(currentPos.y, goalPos.y, progress);
            rigidBody2D.MovePosition(new Vector2(posX, posY));
            camera.orthographicSize = Easing.Linear(startOrthograhpicsSize, sizeGoal, progress);
            coroutineTime += updateTime;
            yield return new WaitForSeconds(updateTime);
        }


    }
}
