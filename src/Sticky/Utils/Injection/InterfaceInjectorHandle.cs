using System;
using System.Collections.Generic;
using System.Linq;

namespace Sticky.Utils.Injection
{
	/// <summary>
	/// A layer's injector: every object injected goes to each module, which takes it if it implements the module's
	/// interface. An IInjectorInteractor gets this handle to inject the objects it makes itself.
	/// </summary>
	public class InterfaceInjectorHandle : IInjectorModule
	{
		private readonly IInjectorModule[] modules;

		public InterfaceInjectorHandle(params IInjectorModule[] modules)
		{
			this.modules = modules;
		}

		public void Inject(object o)
		{
			foreach (IInjectorModule module in modules)
			{
				module.Inject(o);
			}
		}

		public void Remove(object o)
		{
			foreach (IInjectorModule module in modules)
			{
				module.Remove(o);
			}
		}

		/// <summary>
		/// Calls each injected object of the interface T that is not a destroyed engine object.
		/// </summary>
		public void ForEach<T>(Action<T> call) where T : class
		{
			foreach (T injected in modules.OfType<InjectorModule<T>>().SelectMany(m => m.Injected).ToArray())
			{
				if (!(injected is UnityEngine.Object) || (UnityEngine.Object)(object)injected)
				{
					call(injected);
				}
			}
		}

		public string Log()
		{
			return string.Join(Environment.NewLine, modules.Select(m => m.Log()));
		}

		/// <summary>
		/// Forgets every object injected so far.
		/// </summary>
		public void Dispose()
		{
			foreach (IInjectorModule module in modules)
			{
				module.Dispose();
			}
		}
	}
}
