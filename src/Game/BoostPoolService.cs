/*
 * Keeps one pickup pool per boost type, built and prefilled from the boost config when the service
 * is constructed. GetBoost pulls a pickup from the pool for its type, and Reset deactivates every
 * active pickup across all pools.
 */
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;


namespace Game
{
	public class BoostPoolService : IService
    {
        // Pool obhects for each boost type.
        Dictionary<BoostType, PrefabObjectPool<BoostPickup>> boostPoolDict = new Dictionary<BoostType, PrefabObjectPool<BoostPickup>>();

        public BoostPoolService(BoostConfigService boostConfigService, UnityCallbackService unityCallbackService)
        {
            // Pool for every prefab used
            foreach (Boost boost in boostConfigService.Boosts) {
                // Boosts without a config are skipped silently, and boosts without a pickup prefab
                // are logged and skipped, so neither gets a pool.
                if (boost.BoostConfig != null) {
                    if(boost.BoostConfig.PickupPrefab == null) {
                        Logger.LogError("BoostType : " + boost.BoostConfig.BoostType + " doesn't has a pickup prefab linked in so can't be picked up.", null);
                        continue;
                    }

                    PrefabObjectPool<BoostPickup> prefabPool = new PrefabObjectPool<BoostPickup>(boost.BoostConfig.PickupPrefab, unityCallbackService, 2, true);
                    // Prefills three pickups per boost type at construction.
                    prefabPool.FillPool(3);

                    // Dictionary.Add throws if two configs share a BoostType, so each type must
                    // appear only once among the boosts.
                    boostPoolDict.Add(boost.BoostConfig.BoostType, prefabPool);
                }
            }
        }        

        public BoostPickup GetBoost(BoostType boostType)
        {
            // A type with no pool returns null, so callers must handle that case.
            if (boostPoolDict.ContainsKey(boostType)) {
                return boostPoolDict[boostType].GetPoolableObject();
            }
            return null;
        }

        public void Reset()
        {
            foreach (KeyValuePair<BoostType, PrefabObjectPool<BoostPickup>> pool in boostPoolDict) {
                pool.Value.DeactivateAllActiveObjects();
            }
        }
    }

    public class BoostPoolServiceFactory : IServiceFactory<BoostPoolService>
	{
        public BoostPoolServiceFactory()
		{
		}
        
        public BoostPoolService Construct(IServiceLocator serviceLocator)
		{
            return new BoostPoolService(
                serviceLocator.Get<BoostConfigService>(),
                serviceLocator.Get<UnityCallbackService>()
            );
		}
	}
}
