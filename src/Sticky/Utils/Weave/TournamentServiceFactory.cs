/*
 * Builds the TournamentService from services already registered in the locator. It gives the
 * service the local "tournaments" data packet, the allowed tags from the tournament config and the
 * config version from the Weave configuration data. Every dependency is fetched through the
 * locator, so each must be resolvable when Construct runs.
 */
using Sticky.Utils.Data;
using Sticky.Utils.Score;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
	public class TournamentServiceFactory : IServiceFactory<TournamentService> {

		public TournamentService Construct(IServiceLocator serviceLocator)
		{
			var localDataManager = serviceLocator.Get<LocalDataManager>();
			var dataPacket = localDataManager.GetDataPacket("tournaments", true);
			var coroutineService = serviceLocator.Get<CoroutineService>();
			var scoreService = serviceLocator.Get<ScoreService>();
			var weaveConfigurationData = serviceLocator.Get<WeaveConfigurationData>();
			var configDataTournaments = serviceLocator.Get<ConfigDataTournaments>();
			// Only the version number is passed on; nothing else from WeaveConfigurationData
			// reaches the service.
			var configDataVersion = weaveConfigurationData.weaveConfigVersion;
			
			var leaderboardConfigService = serviceLocator.Get<LeaderboardConfigurationService>();
			var ruleService = serviceLocator.Get<RuleService>();

			return new TournamentService(localDataManager,
			                             leaderboardConfigService,
			                             dataPacket,
			                             coroutineService,
			                             scoreService,
			                             ruleService,
		                                 serviceLocator.Get<WeaveRequestService>(),
		                                 serviceLocator.Get<WeaveRequestErrorResolver>(),
			                             configDataTournaments.AllowedTags,
		                             	 configDataVersion);
			
		}

	}
}
