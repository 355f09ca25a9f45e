using UnityEngine;

namespace Sticky.Utils.Injection {
	/// <summary>
	/// An object that is given a parameterless Update call.
	/// </summary>
	public interface IUpdatable {
		void Update ();
	}
}
