using System;
using UnityEngine;

namespace Sticky.Utils.Injection {
	/// <summary>
	/// A disposable module that injects into objects, removes them and returns a log string.
	/// </summary>
	public interface IInjectorModule : IDisposable {
		void Inject(object o);
		void Remove(object o);

		string Log();
	}
}
