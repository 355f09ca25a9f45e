using Sticky.Utils;
using Sticky.Utils.Services;

namespace WeaveUI
{
    public class StartURLServiceFactory : IServiceFactory<StartURLService>
    {
        /// <summary>
        /// The callback service must already be registered, since the service subscribes to its
        /// pause event on construction.
        /// </summary>
        public StartURLService Construct(IServiceLocator serviceLocator)
        {
            return new StartURLService(serviceLocator.Get<UnityCallbackService>());
        }
    }
}
