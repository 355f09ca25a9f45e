/*
 * Creates UpdateStateOnLoginOrGoOnlineService by resolving its eight dependencies from the locator
 * in constructor order. Because the service subscribes to login and ping events in its
 * constructor, building it here is what starts those refreshes.
 */
using Sticky.Utils.NodeCore;
using Sticky.Utils.Server;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
    public class UpdateStateOnLoginOrGoOnlineServiceFactory : IServiceFactory<UpdateStateOnLoginOrGoOnlineService>
    {
        public UpdateStateOnLoginOrGoOnlineService Construct(IServiceLocator serviceLocator)
        {
            // IPingServer and IRewardService are resolved by interface, so whichever
            // implementation is registered under those types is used.
            return new UpdateStateOnLoginOrGoOnlineService(serviceLocator.Get<WeaveLoginService>(),
                                                           serviceLocator.Get<IPingServer>(),
                                                           serviceLocator.Get<AchievementService>(),
                                                           serviceLocator.Get<IRewardService>(),
                                                           serviceLocator.Get<RuleService>(),
                                                           serviceLocator.Get<TournamentService>(),
                                                           serviceLocator.Get<FeedService>(),
                                                           serviceLocator.Get<FriendsService>());
        }
    }
}
