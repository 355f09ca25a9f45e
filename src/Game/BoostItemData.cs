namespace Game
{
	/// <summary>
	/// A boost as the player holds it: the inventory item that counts it.
	/// </summary>
	public class BoostItemData
	{
		private readonly ItemData itemData;

		public BoostItemData(ItemData itemData)
		{
			this.itemData = itemData;
		}

		public ItemData ItemData
		{
			get { return itemData; }
		}
	}
}
