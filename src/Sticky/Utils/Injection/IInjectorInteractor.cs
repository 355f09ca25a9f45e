using UnityEngine;
using Sticky.Utils.Injection;

namespace Sticky.Utils.Injection
{
	/// <summary>
	/// Receives an InterfaceInjectorHandle that is registered with the implementer.
	/// </summary>
	public interface IInjectorInteractor
	{
		void RegisterInjector( InterfaceInjectorHandle injector );
	}
}
