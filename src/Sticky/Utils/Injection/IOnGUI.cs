using UnityEngine;

namespace Sticky.Utils.Injection {
	/// <summary>
	/// An object that is given a parameterless OnGUI call.
	/// </summary>
	public interface IOnGUI {
		void OnGUI();
	}

}
