using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace Sticky.Utils.Score
{
	public class ScoreServiceFactory : IServiceFactory<ScoreService>
	{
		/// <summary>
		/// The score server is the one the locator has for IScoreServer (the backend's).
		/// </summary>
		public ScoreService Construct(IServiceLocator serviceLocator)
		{
			return new ScoreService(serviceLocator.Get<IScoreServer>(), serviceLocator.Get<LeaderboardConfigurationService>(), serviceLocator.Get<LocalDataManager>());
		}
	}
}
