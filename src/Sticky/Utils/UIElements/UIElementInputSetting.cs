using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.UIElements
{
	/// <summary>
	/// The input part of a UIElement: the text field beside it.
	/// </summary>
	[RequireComponent(typeof(InputField))]
	public class UIElementInputSetting : MonoBehaviour
	{
		public InputField GetInputField()
		{
			return GetComponent<InputField>();
		}
	}
}
