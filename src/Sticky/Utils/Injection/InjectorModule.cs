using System;
using System.Collections.Generic;

namespace Sticky.Utils.Injection
{
	/// <summary>
	/// Keeps the injected objects that implement T, handing each to the register call once; Dispose forgets them.
	/// </summary>
	public class InjectorModule<T> : IInjectorModule where T : class
	{
		private readonly Action<T> register;

		public readonly List<T> Injected = new List<T>();

		public InjectorModule(Action<T> register = null)
		{
			this.register = register;
		}

		public void Inject(object o)
		{
			T injected = o as T;
			if (injected == null || Injected.Contains(injected))
			{
				return;
			}
			Injected.Add(injected);
			if (register != null)
			{
				register(injected);
			}
		}

		public void Remove(object o)
		{
			Injected.Remove(o as T);
		}

		public string Log()
		{
			return typeof(T).Name + ": " + Injected.Count;
		}

		public void Dispose()
		{
			Injected.Clear();
		}
	}
}
