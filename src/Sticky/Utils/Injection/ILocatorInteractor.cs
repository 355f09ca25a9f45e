using UnityEngine;
using Sticky.Utils.Services;

namespace Sticky.Utils.Injection {
	/// <summary>
	/// Receives the service locator that is registered with the implementer.
	/// </summary>
	public interface ILocatorInteractor {
		void RegisterLocator(IServiceLocator locator);
	}
}
