using UnityEngine.UI;

namespace Sticky.Utils
{
	/// <summary>
	/// The project's button: a Button whose submit handlers run on each click while it is interactable.
	/// </summary>
	public class StickyButton : Button
	{
		public void SubscribeToSubmit(OnClickCallback callback)
		{
			onClick.AddListener(callback.Invoke);
		}

		public void EnableInteraction()
		{
			interactable = true;
		}

		/// <summary>
		/// Clicks are ignored until EnableInteraction.
		/// </summary>
		public void DisableInteraction()
		{
			interactable = false;
		}
	}
}
