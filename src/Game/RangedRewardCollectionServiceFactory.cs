/*
 * Creates a RangedRewardCollectionService with no dependencies. It starts with no tournament and
 * no rewards.
 */
using Sticky.Utils.Services;

namespace Game
{
    public class RangedRewardCollectionServiceFactory : IServiceFactory<RangedRewardCollectionService>
    {
        public RangedRewardCollectionService Construct(IServiceLocator serviceLocator)
        {
            return new RangedRewardCollectionService();
        }
    }
}
