using UnityEngine;

namespace Sticky.Utils.Injection {
	/// <summary>
	/// An object that is given an OnDrawGizmo call to draw its gizmos.
	/// </summary>
	public interface IGizmo {
		void OnDrawGizmo();
	}

}
