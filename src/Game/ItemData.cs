/*
 * Tracks an item's quantity in a DataContainer under the key "Quantity" and raises
 * QuantityChangedEvent whenever ChangeAmount alters it.
 */
using UnityEngine;
using Sticky.Utils.Data;

namespace Game
{
	public class ItemData
	{
		public delegate void QuantityChangedHandler(ItemData item,
			int  oldAmount, int newAmount );

		public event QuantityChangedHandler QuantityChangedEvent;

		private readonly ItemConfig config;
		public ItemConfig Config { get { return config; } }
		public RarityType RarityType { get { return config.RarityType; } }
		public string ItemType { get { return config.ItemType; } }
		
		/// <summary>
		/// Data container
		/// </summary>
		protected DataContainer data;

		/// <summary>
		/// A missing key reads as 0, so a new container starts at zero.
		/// </summary>
		public int Quantity { get { return data.GetInt("Quantity", 0); } private set { data.Set("Quantity", value); } }

		public ItemData(ItemConfig config, int quantity)
		{
			this.config = config;
			data = new DataContainer();
            // This adds to 0 on a new container and raises no event, because it does not go
            // through ChangeAmount.
            Quantity += quantity;
        }

		public ItemData(ItemConfig config, DataContainer data)
		{
			this.config = config;
			this.data = data;
		}
		
		public virtual void ChangeAmount(int change)
		{
			// A zero change returns early, so listeners never get an event whose old and new
			// amounts are equal.
			if (change == 0)
			{
				return;
			}

			// Both values are read around the write so handlers get them. For example, quantity 5
			// with change -2 reports 5 then 3. The result is not clamped at zero.
			var oldAmount = Quantity;
			Quantity += change;
			var newAmount = Quantity;
			
			if (QuantityChangedEvent != null)
			{
				QuantityChangedEvent(this, oldAmount, newAmount );
			}
		}
	}
}
