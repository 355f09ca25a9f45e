/*
 * Builds the WeaveAchievementsServer with its own ConnectionChecker. The checker uses the ping
 * server, the login service and a time-out value of 10.0, and the server gets the same time-out.
 * Queued server state is stored in the "achievementServerData" packet.
 */
using Sticky.Utils.Data;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using Sticky.Utils.Server;

namespace Sticky.Utils.Weave{
	public class WeaveAchievementsServerFactory : IServiceFactory<WeaveAchievementsServer>
	{
        public WeaveAchievementsServer Construct(IServiceLocator serviceLocator)
        {
			CoroutineService coroutineService = serviceLocator.Get<CoroutineService>();
			LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
            DataPacket achievementServerDataPacket = localDataManager.GetDataPacket("achievementServerData", true);
			// The ping server comes from the global locator, not from the locator passed in.
			IPingServer pingServer = GlobalServiceLocator.Instance.Get<IPingServer>();

			float timeOutTime = 10.0f;
			ConnectionChecker customConnectionChecker = new ConnectionChecker(coroutineService, pingServer, serviceLocator.Get<WeaveLoginService>(), timeOutTime);            

			return new WeaveAchievementsServer(serviceLocator.Get<CoroutineService>(), localDataManager, achievementServerDataPacket, customConnectionChecker, timeOutTime, serviceLocator.Get<WeaveRequestErrorResolver>(), serviceLocator.Get<WeaveRequestService>());
        }
    }
}
