/*
 * Wires RewardHandlerService to the reward popup service and the inventory from the locator.
 * Constructing it is what subscribes it to reward claims.
 */
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;
using UnityEngine;
using Sticky.Utils.Services;

namespace Game
{
    public class RewardHandlerServiceFactory : IServiceFactory<RewardHandlerService>
    {
        public RewardHandlerService Construct(IServiceLocator serviceLocator)
        {
            RewardPopupService rewardPopupService = serviceLocator.Get<RewardPopupService>();
            InventoryService inventoryService = serviceLocator.Get<InventoryService>();            

            return new RewardHandlerService(rewardPopupService, inventoryService);
        }
    }
}
