using Sticky.Utils.Store;

namespace Sticky.Utils.Store
{
	/// <summary>
	/// An inventory that adds commodity quantities and reports the quantity held for each commodity
	/// type.
	/// </summary>
	public interface IInventory {

			void AddCommodityQuantity (CommodityQuantity quantity);
			
			CommodityQuantity GetCommodityQuantity ( CommodityType commodityType);
		}
}
