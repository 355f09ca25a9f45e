/*
 * Reports upgrade counts as inventory quantities. The two spawn-chance upgrades use fixed item
 * type keys, and a boost's count is the quantity of its unlock item type. The factory builds the
 * service from the locator's InventoryService.
 */
namespace Game
{
	using Sticky.Utils.Services;
	using Sticky.Utils.Weave;

	public class UpgradesService : IService
	{
		// PUBLIC INTERFACE

		public int GetUpgradeCountForBoostSpawnChance()
		{
			return GetUpgradeCount ("boostSpawnChanceUpgrade");
		}

		public int GetUpgradeCountForCoinSpawnChance()
		{
			return GetUpgradeCount ("coinSpawnChanceUpgrade");
		}

		public int GetUpgradeCount(IUpgradableBoost boost)
		{
			return GetUpgradeCount (boost.UnlockItemType);
		}

		// PRIVATE INTERFACE

		InventoryService inventoryService;

		public UpgradesService(InventoryService inventoryService) 
		{
			this.inventoryService = inventoryService;
		}

		private int GetUpgradeCount(string itemType)
		{
			return inventoryService.GetItemQuantity (itemType);
		}
	}

	public class UpgradesServiceFactory : IServiceFactory<UpgradesService>
	{
		public UpgradesService Construct(IServiceLocator serviceLocator)
		{
			return new UpgradesService(serviceLocator.Get<InventoryService> ());
		}
	}

}
