/*
 * Builds the game reward service from services in the locator, handing it the item library that
 * the game subclass needs along with the dependencies of the base RewardService.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using Sticky.Utils.Weave;

namespace Game
{
    public class GameRewardServiceFactory : IServiceFactory<GameRewardService>
    {

        public GameRewardService Construct(IServiceLocator serviceLocator)
        {
            LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
            // The reward data packet comes from the local data manager, so that manager has to be
            // resolved first; the packet is looked up under the "rewardData" key.
            DataPacket rewardData = localDataManager.GetDataPacket("rewardData", true);
            TournamentService tournamentService = serviceLocator.Get<TournamentService>();
            AchievementService achievementService = serviceLocator.Get<AchievementService>();
            ItemLibrary itemLibrary = serviceLocator.Get<ItemLibrary>();
            return new GameRewardService(itemLibrary, localDataManager, rewardData, serviceLocator.Get<WeaveRequestService>(), tournamentService, achievementService, serviceLocator.Get<CoroutineService>(), serviceLocator.Get<WeaveRequestErrorResolver>());
        }
    }

}
