/*
 * Event that carries an item type, the quantity gained and the ItemGainData that records the
 * gain's source.
 */
namespace Sticky.Utils.Weave
{
	public class ItemGainedEvent : IEvent
	{
		public readonly ItemGainData ItemGainData;
		public readonly string ItemType;
		public readonly int Quantity;

		public ItemGainedEvent(
			ItemGainData itemGainData,
			string itemType,
			int quantity )
		{
			ItemGainData = itemGainData;
			ItemType = itemType;
			Quantity = quantity;
		}
	}
}
