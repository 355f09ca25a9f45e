/*
 * Tracks which items are equipped in a DataPacket keyed by item type, each entry holding the
 * item's category as an int. On construction it drops keys that are not known item types, then
 * equips the library's default trail and character items for either category left empty, saving
 * after each step. EquipItem first removes entries in the item's category, so one item per
 * category remains, then raises EquipmentChangedEvent and saves unless the caller opts out.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Data;
using Sticky.Utils.Weave;

namespace Game
{
	public class EquipmentService : IService
	{
		public delegate void EquipmentChangedHandler(InventoryItem itemData);
		/// <summary>
		/// Starts with an empty delegate so the event can be raised without a null check.
		/// </summary>
		public event EquipmentChangedHandler EquipmentChangedEvent = delegate(InventoryItem _) { };

		/// <summary>
		/// Key inside each entry's container under which the item's category is stored as an int.
		/// </summary>
		private const string TYPE = "ItemType";

		private ItemLibrary itemLibrary;
		private LocalDataManager localDataManager;
		private DataPacket equipmentData;

		public EquipmentService(ItemLibrary itemLibrary, LocalDataManager localDataManager, DataPacket itemData)
		{
			this.itemLibrary = itemLibrary;
			this.localDataManager = localDataManager;
			this.equipmentData = itemData;

			// Sanitizing runs before defaults, so invalid keys are already gone when
			// SetDefaultEquipment checks each category for equipped items.
			this.SanitizeEquipmentData();
            this.SetDefaultEquipment();
		}

		public bool IsEquipped(string itemId)
		{
			// Only the presence of the key counts; the entry's contents are not read.
			return equipmentData.ContainsKey(itemId);
		}

		public ItemConfig[] GetEquippedEquipment(CategoryType itemType)
		{
			ItemConfig[] equipment = this.GetEquipment();

			List<ItemConfig> equippedEquipment = new List<ItemConfig>();
			foreach (ItemConfig iC in equipment)
			{
				// The category must match exactly here, while UnequipOtherItemsWithType tests
				// flags instead.
				if (iC.Category == itemType && this.IsEquipped(iC.ItemType))
				{
					equippedEquipment.Add(iC);
				}
			}

			return equippedEquipment.ToArray();
		}

		public ItemConfig[] GetEquipment()
		{
			List<ItemConfig> itemConfigs = new List<ItemConfig>();
			foreach (string key in this.equipmentData.GetKeys())
			{
				// Keys with no config in the library are skipped, so the array can be shorter than
				// the key count.
				ItemConfig iC = this.itemLibrary.GetItemConfigByItemType(key);
				if (iC != null)
				{
					itemConfigs.Add(iC);
				}
			}

			return itemConfigs.ToArray();
		}

		public bool EquipItem(InventoryItem itemData, bool save = true)
		{
			// Equipping an item that is already equipped returns false, without raising the event
			// or saving.
			if (!this.IsEquipped(itemData.Config.ItemType))
			{
				this.UnequipOtherItemsWithType(itemData.Config.Category);

				DataContainer included_data = new DataContainer();
				included_data.Set(EquipmentService.TYPE, (int)itemData.Config.Category);
				this.equipmentData.Set(itemData.Config.ItemType, included_data);

				this.EquipmentChangedEvent(itemData);
				if (save)
				{
					this.Save();
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Sanitizes the itemData. Unequiping any null type or invalid type.
		/// </summary>
		private void SanitizeEquipmentData()
		{
			List<string> availibleTypes = ItemType.GetAvailableTypes();
			string[] keys = this.equipmentData.GetKeys();
			foreach (string key in keys)
			{
				if (!availibleTypes.Contains(key))
				{
					this.equipmentData.RemoveKey(key);
				}
			}
			this.Save();
		}

		private void UnequipOtherItemsWithType(CategoryType typeToRemove)
		{
			
			foreach (string key in this.equipmentData.GetKeys())
			{
				DataContainer itemData = this.equipmentData.GetDataContainer(key);
				if (itemData != null)
				{
					CategoryType itemType = (CategoryType)itemData.GetInt(EquipmentService.TYPE, -1);
					if (itemType.HasFlags(typeToRemove))
					{
						this.equipmentData.RemoveKey(key);
					}
				}
			}
		}

        private void SetDefaultEquipment()
        {
            foreach(ItemConfig iC in this.itemLibrary.GetDefaultItems())
            {
                // Only trail and character defaults are equipped automatically; other categories
                // may stay empty.
                if (iC.Category == CategoryType.TRAIL || iC.Category == CategoryType.CHARACTER)
                {

                    ItemConfig[] equippedItems = this.GetEquippedEquipment(iC.Category);
                    // Defaults fill only empty categories, so an item already equipped in that
                    // category is kept.
                    if(equippedItems.Length == 0)
                    {
                        // Unequip other items with this catergory.
                        this.UnequipOtherItemsWithType(iC.Category);
                        // Make a defauly item Data contianer
                        DataContainer included_data = new DataContainer();
                        included_data.Set(EquipmentService.TYPE, (int)iC.Category);
                        // Add the default item config to the equipment.
                        this.equipmentData.Set(iC.ItemType.ToString(), included_data);
                    }
                }
            }
            // Saves even when no default was added.
            this.Save();
        }

		/// <summary>
		/// Public so that callers who pass save as false to EquipItem can persist later in one
		/// call.
		/// </summary>
		public void Save()
		{
			this.localDataManager.Save(this.equipmentData);
		}
	}
}
