/*
 * Builds the run's BoostService from the located boost configs, global events, inventory and Unity
 * callback service, in the order its constructor takes them.
 */
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Game
{
    public class BoostServiceFactory : IServiceFactory<BoostService>
    {
        public BoostService Construct(IServiceLocator serviceLocator)
        {
            return new BoostService(serviceLocator.Get<BoostConfigService>(), serviceLocator.Get<GlobalEvents>(), serviceLocator.Get<InventoryService>(), serviceLocator.Get<UnityCallbackService>());
        }
    }
}
