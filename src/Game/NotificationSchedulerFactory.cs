/*
 * Service factory that builds the NotificationScheduler by fetching its nine dependencies from the
 * given locator and passing them to its constructor. That constructor subscribes to events and may
 * schedule notifications right away, so building it has side effects. The locator must be able to
 * supply every listed service before Construct runs.
 */
using Game;
using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.Notifications;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
	public class NotificationSchedulerFactory : IServiceFactory<NotificationScheduler>
	{
		public NotificationScheduler Construct(IServiceLocator serviceLocator)
		{
			LocalNotificationService localNotificationService = serviceLocator.Get<LocalNotificationService>();
			LocalNotificationSettingsLibrary localNotificationLibrary = serviceLocator.Get<LocalNotificationSettingsLibrary>();
			ConfigDataObjectives objectiveConfig = serviceLocator.Get<ConfigDataObjectives>();
			ConfigDataTournaments tournamentsConfig = serviceLocator.Get<ConfigDataTournaments>();
			ScoreService scoreService = serviceLocator.Get<ScoreService>();
			TournamentService tournamentService = serviceLocator.Get<TournamentService>();
			CurrentTimeService currentTimeService = serviceLocator.Get<CurrentTimeService>();
			RewardService rewardService = serviceLocator.Get<RewardService>();
			LocalizationService localizationService = serviceLocator.Get<LocalizationService>();
			// The arguments follow the constructor's order, which differs from the Get calls: the
			// score service comes before the tournament service, and the reward service before the
			// time service.
			return new NotificationScheduler(localNotificationService, localNotificationLibrary, objectiveConfig, tournamentsConfig, scoreService, tournamentService, rewardService, currentTimeService, localizationService);
		}
	}
}
