using Sticky.Utils.Weave;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;

namespace Game
{
    /// <summary>
    /// Makes anything asking for RewardService receive the same GameRewardService the locator
    /// holds, as IRewardServiceSelectorFactory does for IRewardService.
    /// </summary>
    public class RewardServiceSelectorFactory : IServiceFactory<RewardService>
    {

        public RewardService Construct(IServiceLocator serviceLocator)
        {
            return serviceLocator.Get<GameRewardService>();
        }
    }
}
