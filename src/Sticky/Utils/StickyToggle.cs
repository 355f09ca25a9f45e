using UnityEngine.UI;

namespace Sticky.Utils
{
	/// <summary>
	/// The project's toggle: a Toggle that a screen can turn off for clicks and on again.
	/// </summary>
	public class StickyToggle : Toggle
	{
		public void EnableInteraction()
		{
			interactable = true;
		}

		public void DisableInteraction()
		{
			interactable = false;
		}
	}
}
