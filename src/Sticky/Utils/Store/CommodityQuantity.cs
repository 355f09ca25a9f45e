namespace Sticky.Utils.Store
{
	/// <summary>
	/// An amount of one commodity.
	/// </summary>
	public class CommodityQuantity
	{
		public readonly CommodityType CommodityType;
		public readonly int Quantity;

		public CommodityQuantity(CommodityType commodityType, int quantity)
		{
			CommodityType = commodityType;
			Quantity = quantity;
		}
	}
}
