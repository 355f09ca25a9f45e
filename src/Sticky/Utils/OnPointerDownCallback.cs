using UnityEngine.EventSystems;

namespace Sticky.Utils
{
	/// <summary>
	/// A pointer-down callback that receives no pointer event data.
	/// </summary>
	public delegate void OnPointerDownCallback();
}
