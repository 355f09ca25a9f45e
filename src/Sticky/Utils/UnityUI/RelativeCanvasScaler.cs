using UnityEngine;

namespace Sticky.Utils.UnityUI
{
	/// <summary>
	/// Scales a canvas relative to the screen. Nothing is laid out or drawn here, so it holds no values.
	/// </summary>
	public class RelativeCanvasScaler : MonoBehaviour
	{
	}
}
