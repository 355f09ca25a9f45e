using Sticky.Utils.Services;

namespace Game
{
    public class GachaponLootServiceFactory : IServiceFactory<GachaponLootService>
    {
        public GachaponLootService Construct(IServiceLocator serviceLocator)
        {
            return new GachaponLootService(serviceLocator.Get<InventoryService>(), serviceLocator.Get<ItemLibrary>());
        }
    }
}
