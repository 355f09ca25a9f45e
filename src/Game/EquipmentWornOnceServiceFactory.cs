/*
 * Creates the EquipmentWornOnceService from the locator, passing the equipment service so the
 * constructor can log the current gear and subscribe to later changes.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using Sticky.Utils.Weave;

namespace Game
{
	public class EquipmentWornOnceServiceFactory : IServiceFactory<EquipmentWornOnceService>
	{
		public EquipmentWornOnceServiceFactory()
		{
		}

		public EquipmentWornOnceService Construct(IServiceLocator serviceLocator)
		{
			return new EquipmentWornOnceService(
			serviceLocator.Get<InventoryService>(),
			serviceLocator.Get<EquipmentService>(),
			serviceLocator.Get<StatLogger>());
		}
	}
}
