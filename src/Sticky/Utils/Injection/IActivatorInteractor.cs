using UnityEngine;
using Sticky.Utils.NodeRuntime;

namespace Sticky.Utils.Injection {
	/// <summary>
	/// Receives a LayerActivator that is registered with the implementer.
	/// </summary>
	public interface IActivatorInteractor {
		void RegisterActivator(LayerActivator activator);
	}
}
