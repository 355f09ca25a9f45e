/*
 * Builds the seen service from the service locator, giving it the shared local data manager and
 * the packet stored under a fixed name.
 */
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game {

    public class AchievementSeenServiceFactory : IServiceFactory<AchievementSeenService> {
        
        public AchievementSeenService Construct( IServiceLocator serviceLocator ) {
            var localDataManager = serviceLocator.Get<LocalDataManager>();
            // This name must stay the same so that saved flags load back.
            var dataPacket = localDataManager.GetDataPacket( "achievementSeenData", true );
            return new AchievementSeenService( serviceLocator.Get<AchievementService>(), localDataManager, dataPacket );
        }
        
    }

}
