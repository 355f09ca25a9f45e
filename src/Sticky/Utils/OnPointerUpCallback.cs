using UnityEngine.EventSystems;

namespace Sticky.Utils
{
	/// <summary>
	/// A pointer-up callback that receives the pointer event data.
	/// </summary>
	public delegate void OnPointerUpCallback(PointerEventData data);
}
