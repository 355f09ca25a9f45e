/*
 * Builds the AchievementService from services in the locator: achievement configs, the local data
 * manager, the IAchievementServer and the app ID from WeaveConfigurationData. Saved achievement
 * state lives in the "achievementData" packet, separate from the server's "achievementServerData"
 * packet.
 */
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using Sticky.Utils.Server;

namespace Sticky.Utils.Weave{
	public class AchievementServiceFactory : IServiceFactory<AchievementService>
    {
        public AchievementService Construct(IServiceLocator serviceLocator)
        {
            WeaveConfigurationData weaveData = serviceLocator.Get<WeaveConfigurationData>();
			ConfigDataAchievements configDatachievements = serviceLocator.Get<ConfigDataAchievements>();

            LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
            DataPacket achievementDataPacket = localDataManager.GetDataPacket("achievementData", true);

            IAchievementServer achievementServer = serviceLocator.Get<IAchievementServer>();

			return new AchievementService(configDatachievements, achievementServer, achievementDataPacket, localDataManager, weaveData.WeaveAppID);
        }
    }
}
