using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// A piece of UI made of parts (a button, text settings, an input field...) on it and its children; a
	/// screen holds the element and reaches each part through Get.
	/// </summary>
	public class UIElement : MonoBehaviour
	{
		/// <summary>
		/// The part of this type whose GameObject has this name, or with no name the first part of this type;
		/// null if there is none. Inactive children count.
		/// </summary>
		public T Get<T>(string id = null) where T : Component
		{
			foreach (T part in GetComponentsInChildren<T>(true))
			{
				if (string.IsNullOrEmpty(id) || part.name == id)
				{
					return part;
				}
			}
			return null;
		}
	}
}
