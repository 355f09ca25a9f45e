/*
 * Builds a FeedFilterServiceFactory with the WeaveConfigurationData taken from the given service
 * locator.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace WeaveUI
{
    public class FeedFilterServiceFactoryFactory : IServiceFactory<FeedFilterServiceFactory>
    {
        public FeedFilterServiceFactory Construct(IServiceLocator serviceLocator)
        {
            return new FeedFilterServiceFactory(serviceLocator.Get<WeaveConfigurationData>());
        }
    }
}
