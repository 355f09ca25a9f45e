using UnityEngine;

namespace Sticky.Utils.RuntimePermissions {
	/// <summary>
	/// Permission states; the explicit values make UNDETERMINED the zero default.
	/// </summary>
	public enum PermissionStatus {
			UNDETERMINED = 0,
			GRANTED = 1,
			DENIED = 2
		}
}
