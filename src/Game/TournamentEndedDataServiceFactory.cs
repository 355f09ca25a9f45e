/*
 * Builds TournamentEndedDataService from the locator, fetching the tournaments config, the
 * objectives config and TournamentService as its constructor arguments.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using Sticky.Utils.Weave;

namespace Game {
	public class TournamentEndedDataServiceFactory : IServiceFactory<TournamentEndedDataService> {
		public TournamentEndedDataService Construct(IServiceLocator serviceLocator) {
			return new TournamentEndedDataService(serviceLocator.Get<ConfigDataTournaments>(), serviceLocator.Get<ConfigDataObjectives>(), serviceLocator.Get<TournamentService>());
		}
	}
}
