using Sticky.Utils.Services;
using Sticky.Utils.Score;

namespace Game
{
	public class GameSocialPostTrackerServiceFactory : IServiceFactory<GameSocialPostTrackerService>
	{
		/// <summary>
		/// Resolves the progression, post and score services from the locator at construction.
		/// </summary>
		public GameSocialPostTrackerService Construct(IServiceLocator serviceLocator)
		{
			return new GameSocialPostTrackerService(serviceLocator.Get<ProgressionService>(), serviceLocator.Get<GameSocialPostService>(), serviceLocator.Get<ScoreService>());
		}
	}
}
