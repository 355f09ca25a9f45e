using System;
using Sticky.Utils.Services;

namespace Sticky.Utils.Store.IAP {
	/// <summary>
	/// An in-app purchase store service. It initializes with products, purchases and restores, each
	/// reporting success through a bool callback; the restore callback is optional.
	/// </summary>
	public interface IIAPStore : IService {
	
		bool IsAvailable {get;}

		void Initialize(IAPStoreProduct[] products, Action<bool> callback);

		void PurchaseProduct(IAPStoreProduct product, Action<bool> callback);

		void RestorePurchases (Action<bool> callback = null);
	}
}
