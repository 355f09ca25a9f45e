using UnityEngine;

namespace Sticky.Utils.Injection {
	/// <summary>
	/// An object that is given a parameterless LateUpdate call.
	/// </summary>
	public interface ILateUpdatable {
		void LateUpdate ();
	}
}
