/*
 * Runs rising water during a level, but only while the current objective is a
 * MostBreakablePlatformsObjective. Start spawns the water below the origin and resets its speeds.
 * Update attaches once to the player's jump event, and the water moves only after the first jump.
 * Each frame the water is pulled toward the player's height, harder when the player is far above,
 * and it also climbs at a base speed that grows slowly to a cap. Stop destroys the water and
 * detaches from the player.
 */
using UnityEngine;
using Sticky.Utils.Injection;
using Sticky.Utils.Flow;

namespace Game
{
    public class WaterService : BasicScopedService, IUpdatable
    {
        private GameObject WaterPrefab;
        private GameObject spawnedWaterPrefab;
        private CurrentObjectiveService currentObjectiveService;
        private GameService gameService;
        /// <summary>
        /// Spawn height of the water; the spawn x and z are 0.
        /// </summary>
        private float waterStartOffset = -6.5f;
        private const float waterSpeedDefault = 1f;
        private const float waterSpeedMax = 2.25f;
        private const float waterSpeedIncrease = 0.01f;
        /// <summary>
        /// Grows by 0.01 per second of movement, from 1 up to about 2.25, which takes around 125
        /// seconds.
        /// </summary>
        private float waterSpeed = waterSpeedDefault;
        /// <summary>
        /// When the gap between player and water is larger than this, the pull scales with
        /// distance.
        /// </summary>
        private float maxDistanceBeforeQuickLerp = 10f;
        private float quickLerpSpeed = 0.1f;

        /// <summary>
        /// Grows by 0.01 per second up to about 0.2 and is added to the pull speed in both modes.
        /// For example, after 20 seconds of movement it adds 0.2.
        /// </summary>
        private float waterLerpSpeedAdditive = 0;
        private const float waterLerpSpeedAdditiveMax = 0.2f;
        private const float waterLerpSpeedDefault = 0.4f;
        private float waterLerpSpeed = waterLerpSpeedDefault;
        private float lerpSpeedIncrease = 0.01f;
        private float playerDistance = 0;
        /// <summary>
        /// False until the player's first jump in this run. Start and Stop both clear it.
        /// </summary>
        private bool canMove = false;
        /// <summary>
        /// Marks that the jump handler is attached to the current player.
        /// </summary>
        private bool isSubscribe = false;

        public WaterService(GameObject waterPrefab, GameService gameService, CurrentObjectiveService currentObjectiveService)
        {
            this.gameService = gameService;
            this.WaterPrefab = waterPrefab;
            this.currentObjectiveService = currentObjectiveService;
        }

        public override void Start()
        {
            base.Start();
            canMove = false;
            isSubscribe = false;

            MostBreakablePlatformsObjective mostBreakablePlatformsObjective = currentObjectiveService.CurrentObjective as MostBreakablePlatformsObjective;
            if (mostBreakablePlatformsObjective != null)
            {
                // The water exists only for this objective. Update checks the same objective
                // before touching it.
                spawnedWaterPrefab = MonoBehaviour.Instantiate(WaterPrefab, new Vector3(0f, waterStartOffset, 0f), Quaternion.identity);
            }

            waterSpeed = waterSpeedDefault;
            waterLerpSpeedAdditive = 0;
        }

        public override void Stop()
        {
            MonoBehaviour.Destroy(spawnedWaterPrefab);
            canMove = false;
            isSubscribe = false;

            // The player may already be gone, so the handler is detached only when it still
            // exists.
            if (gameService.Player != null)
            {
                gameService.Player.PlayerJumpedEvent -= OnPlayerJumpedEvent;
            }

            base.Stop();
        }

        public void Update()
        {
            SubscribePlayerJumpEvent();

            MostBreakablePlatformsObjective mostBreakablePlatformsObjective = currentObjectiveService.CurrentObjective as MostBreakablePlatformsObjective;

            if (mostBreakablePlatformsObjective != null && canMove)
            {
                playerDistance = gameService.Player.transform.position.y - spawnedWaterPrefab.transform.position.y;

                // A gap of 15 gives 15 × 0.1 = 1.5 plus the additive. A gap of 8 gives 0.4 plus
                // the additive.
                if (playerDistance > maxDistanceBeforeQuickLerp)
                {
                    waterLerpSpeed = (playerDistance * quickLerpSpeed) + waterLerpSpeedAdditive;
                }
                else
                {
                    waterLerpSpeed = waterLerpSpeedDefault + waterLerpSpeedAdditive;
                }
    
                // Pulls only while the player is above the water. The lerp covers waterLerpSpeed ×
                // deltaTime of the gap, for example 0.4 × 0.02 s = 0.8% per frame, and changes
                // only y.
                if (Player.PlayerInstance.transform.position.y > spawnedWaterPrefab.transform.position.y)
                {
                    Vector3 waterPos = Vector3.Lerp(spawnedWaterPrefab.transform.position, Player.PlayerInstance.transform.position, waterLerpSpeed * Time.deltaTime);
                    spawnedWaterPrefab.transform.position = new Vector3(spawnedWaterPrefab.transform.position.x, waterPos.y, spawnedWaterPrefab.transform.position.z);
                }

                // The base climb applies even when the player is below the water.
                spawnedWaterPrefab.transform.Translate(Vector3.up * Time.deltaTime * waterSpeed);
                if(waterSpeed < waterSpeedMax)
                {
                    waterSpeed += waterSpeedIncrease * Time.deltaTime;
                }

                if(waterLerpSpeedAdditive < waterLerpSpeedAdditiveMax)
                {
                    waterLerpSpeedAdditive += lerpSpeedIncrease * Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// Removing the handler before adding it keeps at most one attachment on this player. The
        /// flag stops this from repeating every frame.
        /// </summary>
        private void SubscribePlayerJumpEvent()
        {
            if (!isSubscribe && gameService.Player != null)
            {
                gameService.Player.PlayerJumpedEvent -= OnPlayerJumpedEvent;
                gameService.Player.PlayerJumpedEvent += OnPlayerJumpedEvent;
                isSubscribe = true;
            }
        }

        private void OnPlayerJumpedEvent()
        {
            canMove = true;
        }
    }
}
