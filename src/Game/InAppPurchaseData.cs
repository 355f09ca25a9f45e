using Sticky.Utils.Store.IAP;

namespace Game
{
    /// <summary>
    /// A product of the store as the shop shows it: its config and the platform store's product.
    /// </summary>
    public class InAppPurchaseData
    {
        public readonly InAppPurchaseConfig Config;
        public readonly IAPStoreProduct Product;

        public InAppPurchaseData(InAppPurchaseConfig config, IAPStoreProduct product)
        {
            Config = config;
            Product = product;
        }
    }
}
