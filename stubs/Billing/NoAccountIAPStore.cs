// Stand-in for the platform's in-app billing (no store account here); compiled into the game's assembly.
using System;

namespace Sticky.Utils.Store.IAP {
	/// <summary>
	/// Stand-in for the platform's in-app billing, answering as a device with no store account: the
	/// store opens but fills in no prices, and every purchase and restore comes back unpaid.
	/// </summary>
	public class NoAccountIAPStore : IIAPStore {

		public bool IsAvailable { get; private set; }

		public void Initialize(IAPStoreProduct[] products, Action<bool> callback) {
			IsAvailable = true;
			callback(true);
		}

		public void PurchaseProduct(IAPStoreProduct product, Action<bool> callback) {
			callback(false);
		}

		public void RestorePurchases(Action<bool> callback = null) {
			if (callback != null) {
				callback(false);
			}
		}
	}
}
