/*
 * Each frame while interaction is enabled, makes the cart button non-interactable during a running
 * game and interactable otherwise. While interaction is disabled, the button keeps the state it
 * last had.
 */
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class DisableCartButton : MonoBehaviour, IInteractive
	{
		[SerializeField]
		UIElement CartElement;

		GameService gameService;

		bool interactive;

		StickyButton CartButton 	{ get { return CartElement.Get<StickyButton>("Button"); } }
		
		#region MonoBehaviour
		protected void Awake ()
		{
			gameService = GlobalServiceLocator.Instance.Get<GameService>();
		}
	
		protected void Update ()
		{
			if (interactive)
			{
				if (gameService.IsRunning)
				{
					CartButton.interactable = false;
				}
				else
				{
					CartButton.interactable = true;
				}
			}
		}
		#endregion
		
		#region IInteractive implementation
		public void EnableInteraction ()
		{
			interactive = true;
		}

		public void DisableInteraction ()
		{
			interactive = false;
		}
		#endregion
	}
}
