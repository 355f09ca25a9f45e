/*
 * Re-grants character and trail items from completed achievements when the player claimed them but
 * now holds none. The scan runs once when the service is built and again each time the reward
 * service raises AchievementRewardsUpdatedEvent. It reads the reward service's cached achievement
 * rewards and the inventory, and adds missing items back through the inventory service.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;
using UnityEngine;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils;

namespace Game
{
    public class RestoreAchievementRewardsService : IService
    {
        private AchievementService achievementService;
        private InventoryService inventoryService;
        private ILoginService loginService;
        private GameRewardService gameRewardService;

        ItemLibrary itemLibrary;

        public RestoreAchievementRewardsService(AchievementService achievementService, InventoryService inventoryService,
            GameRewardService gameRewardService, ItemLibrary itemLibrary)
        {
            this.achievementService = achievementService;
            this.inventoryService = inventoryService;
            this.gameRewardService = gameRewardService;
            this.itemLibrary = itemLibrary;

            // Subscribing before the first scan makes later cache updates trigger a rescan; the
            // handler is an anonymous delegate that is not stored, so it cannot be removed with
            // -=.
            gameRewardService.AchievementRewardsUpdatedEvent += delegate ()
            {
                RestoreGearRewardsForCompletedAchievements();
            };

            RestoreGearRewardsForCompletedAchievements();
        }

        /// <summary>
        /// This method will check all achievements to see if the user has any Gear Rewards that need to be restored
        /// </summary>
        void RestoreGearRewardsForCompletedAchievements()
        {
            foreach (Achievement achievement in achievementService.GetAchievements())
            {
                CheckAchievement(achievement);
            }
        }

        void CheckAchievement(Achievement achievement)
        {
            if (achievement.HasBeenCompleted)
            {
                // Only rewards cached by the reward service are checked; an achievement with no
                // cached entry is skipped.
                RewardClaimData rewardDataForCompletedAchievement = gameRewardService.GetCachedAchievementRewards(achievement.AchievementID);
                //Loops through all the cached rewards
                if (rewardDataForCompletedAchievement != null)
                {
                    foreach (RewardWeaveItem rewardItem in rewardDataForCompletedAchievement.Rewards)
                    {
                        //Gets the category of the reward item
                        CategoryType rewardCategory = itemLibrary.GetItemConfigByItemType(rewardItem.WeaveItem.ItemType).Category;
                        //Checks if the rewards are for Cars and Trails since there is the chance those were wiped out
                        if (rewardCategory == CategoryType.CHARACTER || rewardCategory == CategoryType.TRAIL)
                        {
                            // Claimed rewards that the inventory now shows at zero are granted
                            // again with the reward's full quantity and the achievement ID in the
                            // gain data; any nonzero count counts as owned, so partial amounts are
                            // not topped up.
                            if (rewardItem.WasClaimed)
                            {
                                //Checks if the reward is not in the user's Inventory
                                if (inventoryService.GetItemQuantity(rewardItem.WeaveItem.ItemType) == 0)
                                {
                                    //Grants our reward again
                                    inventoryService.AttemptAddItemQuantity(rewardItem.WeaveItem.ItemType, rewardItem.WeaveItem.Quantity, new ItemGainData("ACHIEVEMENT", false, string.Empty, achievement.AchievementID));

                                }
                            }
                        }

                    }
                }

            }

        }


    }

    public class RestoreAchievementRewardsServiceFactory : IServiceFactory<RestoreAchievementRewardsService>
    {

        /// <summary>
        /// Building the service runs a restoration scan at once, so that scan sees whatever the
        /// inventory and the reward cache hold at that moment.
        /// </summary>
        public RestoreAchievementRewardsService Construct(IServiceLocator serviceLocator)
        {
            return new RestoreAchievementRewardsService(serviceLocator.Get<AchievementService>(), serviceLocator.Get<InventoryService>(),
                serviceLocator.Get<GameRewardService>(), serviceLocator.Get<ItemLibrary>());
        }
    }
}
