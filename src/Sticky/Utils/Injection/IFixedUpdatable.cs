using UnityEngine;

namespace Sticky.Utils.Injection {
	/// <summary>
	/// An object that is given a parameterless FixedUpdate call.
	/// </summary>
	public interface IFixedUpdatable {
		void FixedUpdate();
	}
}
