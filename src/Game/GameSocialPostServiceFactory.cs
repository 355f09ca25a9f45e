/*
 * Creates the GameSocialPostService by pulling all six of its constructor dependencies from the
 * service locator, so each must be available there when Construct runs.
 */
using Sticky.Utils.Services;
using WeaveUI;

namespace Game
{
	public class GameSocialPostServiceFactory : IServiceFactory<GameSocialPostService>
	{
		public GameSocialPostService Construct(IServiceLocator serviceLocator)
		{
			return new GameSocialPostService(serviceLocator.Get<global::Sticky.Utils.Weave.FeedService>(), serviceLocator.Get<global::Sticky.Utils.Weave.WeaveConfigurationData>(), serviceLocator.Get<IRewardLibraryService>(), serviceLocator.Get<global::Sticky.Utils.Weave.PostLocalizationLibrary>(), serviceLocator.Get<TournamentHelper>(), serviceLocator.Get<Sticky.Utils.Weave.ConfigDataAchievements>());
		}
	}
}
