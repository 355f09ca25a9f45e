/*
 * Counts how often each item type has been worn, using StatLogger's "ItemsWorn" stat. On
 * construction it logs one wear for each character and trail item currently equipped and saves.
 * After that, each EquipmentChangedEvent adds one more, but only when the inventory holds the
 * item. The totals report overall wears and whether a given type has ever been equipped.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using Sticky.Utils.Weave;

namespace Game
{
	public class EquipmentWornOnceService : IService
	{
		private readonly InventoryService inventoryService;
		private readonly StatLogger statLogger;

		public EquipmentWornOnceService(
			InventoryService inventoryService,
			EquipmentService equipmentService,
			StatLogger statLogger)
		{
			this.inventoryService = inventoryService;
			this.statLogger = statLogger;

			// Get the number of hats and trails being currently worn and add them to this number
			foreach (ItemConfig worn_items in equipmentService.GetEquippedEquipment(CategoryType.CHARACTER))
			{
				this.statLogger.Log(worn_items.ItemType, "ItemsWorn", 1, true);
			}

			foreach (ItemConfig worn_items in equipmentService.GetEquippedEquipment(CategoryType.TRAIL))
			{
				this.statLogger.Log(worn_items.ItemType, "ItemsWorn", 1, true);
			}

			this.statLogger.Save();

			equipmentService.EquipmentChangedEvent += new EquipmentService.EquipmentChangedHandler(OnEquipmentChangedEvent);
		}

		public int GetTotalEquipmentWornOnce()
		{
			return (int)this.statLogger.GetTotalForStatsOfType("ItemsWorn");
		}

		public bool CheckHasItemBeenEquippedBefore(string itemType)
		{
			// Any logged count above zero counts as having been equipped before.
			return this.statLogger.GetStat(itemType, "ItemsWorn") > 0;
		}

		private void OnEquipmentChangedEvent(InventoryItem itemData)
		{
			// An equip is counted only when the inventory quantity is above zero.
			if (this.inventoryService.GetItemQuantity(itemData.ItemType) > 0)
			{
				this.statLogger.Log(itemData.ItemType, "ItemsWorn", 1, true);
				this.statLogger.Save();
			}
		}
	}
}
