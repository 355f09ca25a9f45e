/*
 * Builds the kiss rank tracker from the locator's ScoreService and LocalDataManager; the tracker
 * subscribes to retrieved scores as soon as it is constructed.
 */
using Sticky.Utils.Data;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;

namespace Game
{
	public class LastKnownKissRankTrackerServiceFactory : IServiceFactory<LastKnownKissRankTrackerService>
	{
		public LastKnownKissRankTrackerService Construct(IServiceLocator serviceLocator)
		{
			return new LastKnownKissRankTrackerService(serviceLocator.Get<ScoreService>(), serviceLocator.Get<LocalDataManager>());
		}
	}
}
