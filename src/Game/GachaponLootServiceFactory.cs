/*
 * Builds the gachapon loot service from the locator's inventory, item library, rule and duplicate
 * loot services; constructing it already draws both upcoming loots.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
    public class GachaponLootServiceFactory : IServiceFactory<GachaponLootService>
    {
        public GachaponLootService Construct(IServiceLocator serviceLocator)
        {
            return new GachaponLootService(serviceLocator.Get<InventoryService>(), serviceLocator.Get<ItemLibrary>(), serviceLocator.Get<RuleService>(), serviceLocator.Get<DuplicateLootService>());
        }
    }
}
