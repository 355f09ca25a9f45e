using Sticky.Utils.Services;

namespace Game
{
    /// <summary>
    /// Holds the product of the last paid purchase until the claim dialog has shown it.
    /// </summary>
    public class PurchasesPopupDataService : IService
    {
        private InAppPurchaseConfig purchaseConfig;

        public void SetPurchaseConfig(InAppPurchaseConfig purchaseConfig)
        {
            this.purchaseConfig = purchaseConfig;
        }

        public InAppPurchaseConfig GetPurchaseConfig()
        {
            return purchaseConfig;
        }

        public void Clear()
        {
            purchaseConfig = null;
        }
    }
}
