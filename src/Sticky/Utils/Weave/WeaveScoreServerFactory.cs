/*
 * Builds the WeaveScoreServer from services already registered in the locator. RuleService,
 * CoroutineService, IPingServer, LocalDataManager, WeaveUserService,
 * LeaderboardConfigurationService, WeaveRequestService and WeaveRequestErrorResolver must all be
 * available when Construct runs.
 */
using Sticky.Utils.Downloads;
using Sticky.Utils.Score;
using Sticky.Utils.Server;
using Sticky.Utils.Services;
using Sticky.Utils.Data;

namespace Sticky.Utils.Weave
{
    public class WeaveScoreServerFactory : IServiceFactory<WeaveScoreServer>
    {

        public WeaveScoreServerFactory()
        {

        }

        public WeaveScoreServer Construct(IServiceLocator serviceLocator)
        {
            RuleService ruleService = serviceLocator.Get<RuleService>();
            // The timeout falls back to 10 and the score cache duration to 60 seconds as the rule
            // defaults. The same timeout also goes to the connection checker.
            int timeOutTime = ruleService.GetIntRule("scoreServerTimeout", 10).Value;
            int cacheRetrievedScoresExpirationSeconds = ruleService.GetIntRule("scoreServerCacheDuration", 60).Value;
            
            CoroutineService coroutineService = serviceLocator.Get<CoroutineService>();
            IPingServer pingServer = serviceLocator.Get<IPingServer>();
            LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
            DataPacket scoreServerData = localDataManager.GetDataPacket("scoreServer", true);

            // Pending and in-flight submissions persist in the "scoreServer" data packet; each
            // container starts empty when the packet lacks it.
            IDataContainer cachedSubmitData = scoreServerData.GetDataContainer("cachedSubmitData", new DataContainer());
            IDataContainer processingSubmitData = scoreServerData.GetDataContainer("processingSubmitData", new DataContainer());

            WeaveUserService userService = serviceLocator.Get<WeaveUserService>();
            LeaderboardConfigurationService leaderboardConfigurationService = serviceLocator.Get<LeaderboardConfigurationService>();

            // The connection checker uses the user service's login service, so the user service
            // must be resolved first.
            ConnectionChecker connectionChecker = new ConnectionChecker(coroutineService, pingServer, userService.LoginService, timeOutTime);
            WeaveScoreServer weaveScoreServer = new WeaveScoreServer(serviceLocator.Get<WeaveRequestService>(), timeOutTime, cacheRetrievedScoresExpirationSeconds, coroutineService, pingServer, scoreServerData, cachedSubmitData, processingSubmitData, localDataManager, userService, leaderboardConfigurationService, connectionChecker, serviceLocator.Get<WeaveRequestErrorResolver>());
            return weaveScoreServer;
        }
    }
}
