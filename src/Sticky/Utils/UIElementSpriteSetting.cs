using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils
{
	/// <summary>
	/// The sprite part of a UIElement: shows a sprite in the Image beside it.
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class UIElementSpriteSetting : MonoBehaviour
	{
		public void ApplyData(Sprite sprite)
		{
			GetComponent<Image>().sprite = sprite;
		}
	}
}
