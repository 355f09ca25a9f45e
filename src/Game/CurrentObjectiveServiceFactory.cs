/*
 * Builds the CurrentObjectiveService from the service locator. It fetches the objective and
 * tournament config and the Unity callback, game and settings services, then looks up the default
 * leaderboard by GameScoreService's constant ID. From the configured default objective it creates
 * a most-height objective with no tournament, and passes the same leaderboard both into that
 * objective and to the service as its fallback.
 */
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	public class CurrentObjectiveServiceFactory : IServiceFactory<CurrentObjectiveService>
	{
		public CurrentObjectiveServiceFactory()
		{
		}

		public CurrentObjectiveService Construct(IServiceLocator serviceLocator) {
			ConfigDataObjectives configDataObjectives = serviceLocator.Get<ConfigDataObjectives>();
			ConfigDataTournaments configDataTournaments = serviceLocator.Get<ConfigDataTournaments>();
			UnityCallbackService unityCallbackService = serviceLocator.Get<UnityCallbackService>();
			GameService gameService = serviceLocator.Get<GameService>();
			GameSettingsService gameSettingsService = serviceLocator.Get<GameSettingsService>();
			LeaderboardConfigurationService leaderboardCOnfigService = serviceLocator.Get<LeaderboardConfigurationService>();

			LeaderboardConfigData leaderboard = leaderboardCOnfigService.GetLeaderboardByID(GameScoreService.DEFAULT_LEADERBOARD_ID);

			// The default objective is always the height class, whatever string DefaultObjective
			// names; a null tournament means the service starts on the default tournament config.
			BaseObjective defaultObjective = new MostHeightReachedObjective(configDataObjectives.GetConfig(configDataObjectives.DefaultObjective), leaderboard, null);
			return new CurrentObjectiveService(defaultObjective, unityCallbackService, gameService, leaderboard, gameSettingsService, configDataTournaments, configDataObjectives);
		}
	}
}
