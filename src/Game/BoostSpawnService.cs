/*
 * Update is driven by the Unity callback service, but only acts while the service is running and
 * the game is neither ended nor paused and has a main camera. Start resets the run's clock and
 * tracked pickup and draws the first wait. At most one spawned pickup is tracked at a time. Stop
 * resets the boost pool.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Spawns the run's boost pickups, scoped to the run: after a wait between the rules' minimum and maximum
    /// it announces a boost to the HUD and places a pickup from the pool above the camera by the rules'
    /// offset; the coin multiplier comes only after its own wait. An untouched pickup goes back to the pool
    /// after the rules' pickup duration.
    /// </summary>
    public class BoostSpawnService : BasicScopedService
    {
        public event Action<BoostType> BoostPreSpawnedEvent = delegate { };

        private readonly RuleService ruleService;
        private readonly BoostConfigService boostConfigService;
        private float timeUntilSpawn;
        private float timeInRun;
        private BoostPickup spawnedPickup;
        private float pickupTimeLeft;

        public BoostSpawnService()
        {
            ruleService = GlobalServiceLocator.Instance.Get<RuleService>();
            boostConfigService = GlobalServiceLocator.Instance.Get<BoostConfigService>();
            // Subscribed once and never removed, so the IsRunning check in Update is what keeps it
            // idle between runs.
            GlobalServiceLocator.Instance.Get<UnityCallbackService>().UpdateEvent += Update;
        }

        public override void Start()
        {
            base.Start();
            timeInRun = 0f;
            // Dropping the last run's pickup lets the countdown run from the start of this run.
            spawnedPickup = null;
            SetNextSpawnTime();
        }

        public override void Stop()
        {
            base.Stop();
            GlobalServiceLocator.Instance.Get<BoostPoolService>().Reset();
        }

        private void SetNextSpawnTime()
        {
            // The float overload includes both ends: a minimum of 10 and a maximum of 20 give a
            // wait of 10 to 20 seconds.
            timeUntilSpawn = UnityEngine.Random.Range(ruleService.GetFloatRule(WeaveRuleIDs.MIN_WAIT_TIME_BEFORE_SPAWNING_BOOST).Value,
                ruleService.GetFloatRule(WeaveRuleIDs.MAX_WAIT_TIME_BEFORE_SPAWNING_BOOST).Value);
        }

        private void Update()
        {
            GameService gameService = GlobalServiceLocator.Instance.Get<GameService>();
            // The run's clock and both timers freeze in these cases.
            if (!IsRunning || gameService.IsGameEnded || gameService.IsPaused || gameService.MainCamera == null)
            {
                return;
            }
            timeInRun += Time.deltaTime;
            // While the tracked pickup is out of the pool, the spawn countdown is held; picking it
            // up or timing out returns it, and the countdown resumes.
            if (spawnedPickup != null && !spawnedPickup.IsInPool)
            {
                pickupTimeLeft -= Time.deltaTime;
                if (pickupTimeLeft <= 0f)
                {
                    spawnedPickup.ReturnToPool();
                }
                return;
            }
            timeUntilSpawn -= Time.deltaTime;
            if (timeUntilSpawn <= 0f)
            {
                Spawn(gameService.MainCamera.transform.position);
                SetNextSpawnTime();
            }
        }

        private void Spawn(Vector3 cameraPosition)
        {
            var types = new List<BoostType>();
            foreach (Boost boost in boostConfigService.Boosts)
            {
                BoostType type = boost.BoostConfig.BoostType;
                // A boost needs a pickup prefab; the coin multiplier also needs the run's time to
                // reach its rule, so with a rule of 30 it is left out at 25 seconds.
                if (boost.BoostConfig.PickupPrefab != null && (type != BoostType.COIN_MULTIPLIER || timeInRun >= ruleService.GetFloatRule(WeaveRuleIDs.TIME_BEFORE_COIN_MULTIPLIER_SPAWNS).Value))
                {
                    types.Add(type);
                }
            }
            if (types.Count == 0)
            {
                return;
            }
            // The int overload excludes its maximum, so each index from 0 to Count - 1 can be
            // drawn.
            BoostType spawnType = types[UnityEngine.Random.Range(0, types.Count)];
            BoostPreSpawnedEvent(spawnType);
            spawnedPickup = GlobalServiceLocator.Instance.Get<BoostPoolService>().GetBoost(spawnType);
            // X and z are zero; with the camera at y 40 and an offset of 6, the pickup sits at y
            // 46.
            spawnedPickup.transform.position = new Vector3(0f, cameraPosition.y + ruleService.GetFloatRule(WeaveRuleIDs.SPAWN_OFFSET_FROM_CAMERA_FOR_BOOST).Value, 0f);
            pickupTimeLeft = ruleService.GetFloatRule(WeaveRuleIDs.PICKUP_DURATION_BEFORE_DESTROYING_BOOST).Value;
        }
    }
}
