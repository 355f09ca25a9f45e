/*
 * Extends ItemData so that items unlocked by default get their configured starting quantity added
 * once, whether the item is built fresh or from saved data.
 */
using UnityEngine;
using Sticky.Utils.Data;

namespace Game
{
	public class InventoryItem: ItemData
	{
		//used for older items to get their intial amount
		public InventoryItem(ItemConfig config, DataContainer data): base(config,data)
		{
			// The flag lives in the data container, so a saved item that already got its default
			// amount is not topped up again when it reloads.
			if (config.IsUnlockedByDefault && config.UnlockedQuantity > 0 && !unlockedDefaultQuantity)
			{
				unlockedDefaultQuantity = true;
				ChangeAmount(config.UnlockedQuantity);	
			}

		}

		public InventoryItem(ItemConfig config, int quantity) : base(config, quantity)
		{
			// A fresh container has no flag yet, so a default-unlocked item built with quantity 2
			// and UnlockedQuantity 1 starts at 3.
			if (config.IsUnlockedByDefault && config.UnlockedQuantity > 0 && !unlockedDefaultQuantity)
			{
				unlockedDefaultQuantity = true;
				ChangeAmount(config.UnlockedQuantity);				
			}
		}

		private bool unlockedDefaultQuantity
		{
			get { return data.GetBool("unlockedDefault", false); }
			set { data.Set("unlockedDefault", value); }
		}
	}
}
