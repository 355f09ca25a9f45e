/*
 * Answers requests for IRewardService with the locator's GameRewardService, so callers of the
 * interface get the subclass that wraps claimed rewards with item data.
 */
using Game;
using Sticky.Utils.Weave;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;

namespace Game
{
    public class IRewardServiceSelectorFactory : IServiceFactory<IRewardService>
    {

        public IRewardService Construct(IServiceLocator serviceLocator)
        {
            return serviceLocator.Get<GameRewardService>();
        }
    }
}
