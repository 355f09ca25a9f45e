using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils
{
	/// <summary>
	/// The colour part of a UIElement: colours the Text beside it.
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class UIElementTextColorSetting : MonoBehaviour
	{
		public void SetData(Color color)
		{
			GetComponent<Text>().color = color;
		}
	}
}
