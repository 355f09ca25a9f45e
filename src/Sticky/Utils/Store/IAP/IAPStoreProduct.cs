namespace Sticky.Utils.Store.IAP {
	/// <summary>
	/// A product of the platform's store, by its ID; the store fills in its metadata (the price in
	/// the player's currency) when it initializes.
	/// </summary>
	public class IAPStoreProduct {

		public class ProductMetadata {
			public string localizedPriceString = string.Empty;
		}

		public readonly string ID;

		public readonly ProductMetadata metadata = new ProductMetadata();

		public IAPStoreProduct(string id) {
			ID = id;
		}
	}
}
