using System;
using System.Collections.Generic;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Sticky.Utils.Store.IAP;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The store's products, bought through the platform's store (IIAPStore); a paid product adds its
    /// quantity of its item to the inventory and shows the purchase's claim dialog.
    /// </summary>
    public class GameInAppPurchaseService : ScriptableObject, IService
    {
        /// <summary>
        /// Why the store is open; set before it opens.
        /// </summary>
        public static CurrencyPurchaseContext Context;

        [SerializeField]
        private InAppPurchaseConfig[] products = new InAppPurchaseConfig[0];

        private List<InAppPurchaseData> productData;
        private IIAPStore store;

        /// <summary>
        /// The products, in the order of their configs; the store is initialized with them on the
        /// first call.
        /// </summary>
        public List<InAppPurchaseData> GetProducts()
        {
            if (productData == null)
            {
                productData = new List<InAppPurchaseData>();
                foreach (InAppPurchaseConfig config in products)
                {
                    productData.Add(new InAppPurchaseData(config, new IAPStoreProduct(config.ProductId)));
                }
                store = GlobalServiceLocator.Instance.Get<IIAPStore>();
                store.Initialize(productData.ConvertAll(data => data.Product).ToArray(), initialized => { });
            }
            return productData;
        }

        /// <summary>
        /// The callback tells whether the product was paid; an unknown product or an unavailable store
        /// is not.
        /// </summary>
        public void BuyProductID(string productId, Action<bool> callback)
        {
            InAppPurchaseData data = GetProducts().Find(product => product.Config.ProductId == productId);
            if (data == null || !store.IsAvailable)
            {
                callback(false);
                return;
            }
            store.PurchaseProduct(data.Product, paid =>
            {
                if (paid)
                {
                    GlobalServiceLocator.Instance.Get<InventoryService>().AttemptAddItemQuantity(data.Config.ItemType, data.Config.Quantity, new ItemGainData("IAP", false, null, null, productId));
                    GlobalServiceLocator.Instance.Get<PurchasesPopupDataService>().SetPurchaseConfig(data.Config);
                    GlobalServiceLocator.Instance.Get<GamePopupService>().ShowPopup(Popups.ITEM_PURCHASED);
                }
                callback(paid);
            });
        }
    }
}
