/*
 * Builds GameScoreService by pulling its six dependencies from the locator. The constructor then
 * subscribes at once to the score service's retrieval event and the tournament service's retrieval
 * event, so both handlers are active as soon as this returns.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	public class GameScoreServiceFactory : IServiceFactory<GameScoreService>
	{
		public GameScoreServiceFactory() {}

		public GameScoreService Construct(IServiceLocator serviceLocator) {
			StatLogger statLogger = serviceLocator.Get<StatLogger>();
			ScoreService scoreService = serviceLocator.Get<ScoreService>();
			GlobalEvents globalEvents = serviceLocator.Get<GlobalEvents>();
			CurrentObjectiveService currentObjectiveService = serviceLocator.Get<CurrentObjectiveService>();
			TournamentService tournamentService = serviceLocator.Get<TournamentService>();
			GameSocialPostService socialPostService = serviceLocator.Get<GameSocialPostService>();

			return new GameScoreService(globalEvents, statLogger, scoreService, currentObjectiveService, tournamentService, socialPostService);
		}
	}
}
