using System;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The boosts active in the run and their remaining time. Activating an active boost refreshes it.
    /// </summary>
    public class BoostService : IService
    {
        public event Action<BoostType, float> BoostActivatedEvent = delegate { };
        public event Action<BoostType, float> BoostRefreshedEvent = delegate { };
        public event Action<BoostType> BoostDeactivatedEvent = delegate { };

        private readonly BoostConfigService boostConfigService;
        private readonly GlobalEvents globalEvents;
        private readonly InventoryService inventoryService;
        private readonly Dictionary<BoostType, float> activeBoosts = new Dictionary<BoostType, float>();

        public BoostService(BoostConfigService boostConfigService, GlobalEvents globalEvents, InventoryService inventoryService, UnityCallbackService unityCallbackService)
        {
            this.boostConfigService = boostConfigService;
            this.globalEvents = globalEvents;
            this.inventoryService = inventoryService;
            unityCallbackService.UpdateEvent += Update;
        }

        public bool IsBoostActive(BoostType type)
        {
            return activeBoosts.ContainsKey(type);
        }

        /// <summary>
        /// Activates the configured boost of this type for its duration; false when none is configured.
        /// </summary>
        public bool AttemptActivateBoost(BoostType type)
        {
            Boost boost = boostConfigService.GetBoostWithBoostType(type);
            if (boost == null)
            {
                return false;
            }
            float duration = boost.BoostConfig.Duration;
            bool refreshed = activeBoosts.ContainsKey(type);
            activeBoosts[type] = duration;
            if (refreshed)
            {
                BoostRefreshedEvent(type, duration);
            }
            else
            {
                globalEvents.Invoke(new BoostActivatedEvent(type));
                BoostActivatedEvent(type, duration);
            }
            return true;
        }

        /// <summary>
        /// Activates the boost that this inventory item holds, paying one of the item; false when the inventory
        /// holds none or no boost is held by it.
        /// </summary>
        public bool AttemptActivateBoostFromInventory(string itemType)
        {
            foreach (Boost boost in boostConfigService.Boosts)
            {
                if (boost.BoostConfig.ItemType == itemType && inventoryService.AttemptRemoveItemQuantity(itemType, 1, new Sticky.Utils.Weave.ItemDrainData("BOOST_ACTIVATED")))
                {
                    return AttemptActivateBoost(boost.BoostConfig.BoostType);
                }
            }
            return false;
        }

        /// <summary>
        /// The boost items of the boost bar: every boost the inventory counts, owned or not.
        /// </summary>
        public IEnumerable<BoostItemData> GetBoostBarBoostItemDataIEnumerable()
        {
            return BoostItems(0);
        }

        /// <summary>
        /// The boost items the player owns at least one of, to take into the level.
        /// </summary>
        public IEnumerable<BoostItemData> GetAvailableBoostsForLevelFromInventory()
        {
            return BoostItems(1);
        }

        private IEnumerable<BoostItemData> BoostItems(int minimumQuantity)
        {
            foreach (InventoryItem item in inventoryService.GetOwnedItemsInCategory(CategoryType.BOOST_PACK, minimumQuantity))
            {
                yield return new BoostItemData(item);
            }
        }

        public void DeactivateBoost(BoostType type)
        {
            if (activeBoosts.Remove(type))
            {
                BoostDeactivatedEvent(type);
            }
        }

        private void Update()
        {
            foreach (BoostType type in new List<BoostType>(activeBoosts.Keys))
            {
                activeBoosts[type] -= Time.deltaTime;
                if (activeBoosts[type] <= 0f)
                {
                    DeactivateBoost(type);
                }
            }
        }
    }
}
