namespace Sticky.Utils.Store
{
	/// <summary>
	/// A kind of commodity an inventory holds, named by its ID.
	/// </summary>
	public class CommodityType
	{
		public readonly string ID;

		public CommodityType(string id)
		{
			ID = id;
		}
	}
}
