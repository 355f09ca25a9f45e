using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Marks a transform as a part of its UIElement, so a screen can reach it (to show, hide or move it)
	/// through Get.
	/// </summary>
	public class UIElementTransformSetting : MonoBehaviour
	{
	}
}
