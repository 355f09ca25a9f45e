using Sticky.Utils.Services;

namespace Sticky.Utils.Store.IAP {
	/// <summary>
	/// The platform's store: here the billing stand-in.
	/// </summary>
	public class IAPStoreFactory : IServiceFactory<IIAPStore> {
		public IIAPStore Construct(IServiceLocator serviceLocator) {
			return new NoAccountIAPStore();
		}
	}
}
