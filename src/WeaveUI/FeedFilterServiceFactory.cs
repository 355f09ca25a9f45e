/*
 * Builds FeedFilterService instances either from configuration given at construction or from
 * WeaveConfigurationData taken from a service locator.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace WeaveUI
{
    public class FeedFilterServiceFactory : IServiceFactory<FeedFilterService>, IService
    {
        private WeaveConfigurationData weaveConfigurationData;

        /// <summary>
        /// Leaves the configuration null, so the parameterless Construct would pass null to
        /// FeedFilterService.
        /// </summary>
        public FeedFilterServiceFactory() {}
        
        public FeedFilterServiceFactory(WeaveConfigurationData weaveConfigurationData)
        {
            this.weaveConfigurationData = weaveConfigurationData;
        }
        
        public FeedFilterService Construct()
        {
            return new FeedFilterService(weaveConfigurationData);
        }

        /// <summary>
        /// Ignores the stored configuration and reads it fresh from the locator.
        /// </summary>
        public FeedFilterService Construct(IServiceLocator serviceLocator)
        {
            WeaveConfigurationData _weaveConfigurationData = serviceLocator.Get<WeaveConfigurationData>();
            return new FeedFilterService(_weaveConfigurationData);
        }
    }
}
