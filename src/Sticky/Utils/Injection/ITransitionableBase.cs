using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Injection {
	/// <summary>
	/// A named object that supplies intro and outro coroutines, each of which receives a transition
	/// handle.
	/// </summary>
	public interface ITransitionableBase {
		string Name {get;}

		System.Collections.IEnumerator GetIntroRoutine (ITransitionHandle handle);
		System.Collections.IEnumerator GetOutroRoutine (ITransitionHandle handle);
	}
}
