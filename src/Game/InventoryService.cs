using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// The player's items: one InventoryItem for each item of the ItemLibrary, its data kept in the
    /// "inventory" data packet and saved at each change. An item unlocked by default is granted once,
    /// when the inventory first meets it.
    /// </summary>
    public class InventoryService : IService
    {
        private readonly LocalDataManager localDataManager;
        private readonly GlobalEvents globalEvents;
        private readonly DataPacket inventoryData;
        private readonly Dictionary<string, InventoryItem> items = new Dictionary<string, InventoryItem>();

        public InventoryService()
        {
            localDataManager = GlobalServiceLocator.Instance.Get<LocalDataManager>();
            globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            inventoryData = localDataManager.GetDataPacket("inventory", true);
            foreach (ItemConfig config in GlobalServiceLocator.Instance.Get<ItemLibrary>().Items)
            {
                items[config.ItemType] = new InventoryItem(config, inventoryData.GetDataContainer(config.ItemType, null, true));
            }
            localDataManager.Save(inventoryData);
        }

        /// <summary>
        /// Null for an item the ItemLibrary does not know.
        /// </summary>
        public InventoryItem GetItemData(string itemType)
        {
            InventoryItem item;
            items.TryGetValue(itemType, out item);
            return item;
        }

        public int GetItemQuantity(string itemType)
        {
            InventoryItem item = GetItemData(itemType);
            return item == null ? 0 : item.Quantity;
        }

        public bool HasItemQuantity(string itemType, int quantity)
        {
            return GetItemQuantity(itemType) >= quantity;
        }

        public List<InventoryItem> GetOwnedItemsInCategory(CategoryType category, int minimumQuantity)
        {
            List<InventoryItem> owned = new List<InventoryItem>();
            foreach (InventoryItem item in items.Values)
            {
                if (item.Config.Category == category && item.Quantity >= minimumQuantity)
                {
                    owned.Add(item);
                }
            }
            return owned;
        }

        /// <summary>
        /// True when the item is owned already and cannot be had more than once.
        /// </summary>
        public bool IsDuplicateItem(string itemType)
        {
            InventoryItem item = GetItemData(itemType);
            return item != null && !item.Config.CanHaveMultiple && item.Quantity > 0;
        }

        /// <summary>
        /// Refused (false) for an unknown item, a quantity below one or a duplicate.
        /// </summary>
        public bool AttemptAddItemQuantity(string itemType, int quantity, ItemGainData gainData)
        {
            if (GetItemData(itemType) == null || quantity < 1 || IsDuplicateItem(itemType))
            {
                return false;
            }
            ChangeQuantity(itemType, quantity);
            globalEvents.Invoke(new ItemGainedEvent(gainData, itemType, quantity));
            return true;
        }

        /// <summary>
        /// Spends the quantity; refused (false) when fewer are owned.
        /// </summary>
        public bool AttemptRemoveItemQuantity(string itemType, int quantity, ItemDrainData drainData)
        {
            if (quantity < 1 || !HasItemQuantity(itemType, quantity))
            {
                return false;
            }
            ChangeQuantity(itemType, -quantity);
            globalEvents.Invoke(new ItemDrainedEvent(drainData, itemType, quantity));
            return true;
        }

        private void ChangeQuantity(string itemType, int change)
        {
            items[itemType].ChangeAmount(change);
            localDataManager.Save(inventoryData);
        }
    }
}
