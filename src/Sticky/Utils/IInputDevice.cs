using UnityEngine;

namespace Sticky.Utils {
	/// <summary>
	/// An input source that reads named axes and a button's held, down and up states.
	/// </summary>
	public interface IInputDevice {
		float GetAxis (string axisName);

		bool GetButton (string name);

		bool GetButtonDown (string name);

		bool GetButtonUp (string name);
	}
}
