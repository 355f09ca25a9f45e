/*
 * Event that carries an item type, the quantity drained and the ItemDrainData that records the
 * drain's source.
 */
namespace Sticky.Utils.Weave
{
	public class ItemDrainedEvent : IEvent
	{
		public readonly ItemDrainData ItemDrainData;
		public readonly string ItemType;
		public readonly int Quantity;

		public ItemDrainedEvent(
			ItemDrainData itemDrainData,
			string itemType,
			int quantity )
		{
			ItemDrainData = itemDrainData;
			ItemType = itemType;
			Quantity = quantity;
		}
	}
}
