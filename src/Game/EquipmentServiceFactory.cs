/*
 * Creates the EquipmentService from the locator's item library and local data manager, loading the
 * "equipmentData" packet with GetDataPacket's second argument set to true.
 */
using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace Game
{
	public class EquipmentServiceFactory : IServiceFactory<EquipmentService>
	{
		public EquipmentServiceFactory()
		{
		}

		public EquipmentService Construct(IServiceLocator serviceLocator) {
			ItemLibrary config = serviceLocator.Get<ItemLibrary>();
			LocalDataManager dataManager = serviceLocator.Get<LocalDataManager>();
			DataPacket itemData = dataManager.GetDataPacket("equipmentData", true);
			return new EquipmentService(config, dataManager, itemData);
		}
	}
}
