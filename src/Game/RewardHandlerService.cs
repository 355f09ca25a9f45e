/*
 * Adds every item of a claimed reward popup to the inventory. It subscribes to
 * RewardPopupService's claim event when constructed.
 */
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;
using UnityEngine;
using Sticky.Utils.Services;

namespace Game
{
    public class RewardHandlerService : IService
    {
        private CharacterService characterSelectionService;
        private InventoryService inventoryService;

        public RewardHandlerService(RewardPopupService rewardPopupService, InventoryService inventoryService)
        {
            this.inventoryService = inventoryService;

            rewardPopupService.RewardClaimedEvent += OnRewardClaimedEvent;
        }

        private void OnRewardClaimedEvent(RewardPopupData popupData)
        {
            foreach(WeaveItem item in popupData.Rewards)
            {
                // Each item is added on its own, with gain source NONE. The result of each add is
                // not checked.
                inventoryService.AttemptAddItemQuantity(item.ItemType, item.Quantity, new ItemGainData("NONE", false, null, null, null));
            }
        }
    }
}
