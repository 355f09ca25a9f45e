/*
 * Each frame, hides the placeholder while the main text has any characters and shows it when the
 * text is empty. Does nothing if either reference is unset.
 */
using UnityEngine;
using Sticky.Utils.Injection;
using Sticky.Utils;

namespace Game
{
	public class HidePlaceholder : MonoBehaviour
	{
		[SerializeField]
		LocalizedText textElement;
		[SerializeField]
		LocalizedText placeholderElement;
		[SerializeField]
		UIElement ClaimGiftButton;
		
		
		#region MonoBehaviour
		protected void Update()
		{
			if(textElement != null && placeholderElement != null)
			{
				if (textElement.text.Length > 0)
				{
					placeholderElement.gameObject.SetActive(false);
				}
				else
				{
					placeholderElement.gameObject.SetActive(true);
				}
			}
		}
		#endregion

	}
}
