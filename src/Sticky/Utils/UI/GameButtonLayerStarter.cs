/*
 * Pushes the configured state machine onto the top flow layer when either a plain Button is
 * clicked or a StickyButton from the UIElement is submitted; either or both may be assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeCore;

namespace Sticky.Utils.UI
{
	public class GameButtonLayerStarter : MonoBehaviour
	{
		[SerializeField]
		UIElement buttonElement;
		[SerializeField]
		Button button;
		[SerializeField]
		StateMachineData popupLayer;

		#region Unity LifeCycle
		void Awake()
		{
			if (button != null)
			{
				button.onClick.AddListener(OnEvent);
			}

			if (buttonElement  != null)
			{
				buttonElement.Get<StickyButton>().SubscribeToSubmit(OnEvent);
			}
		}
		#endregion

		protected virtual void OnEvent()
		{
			// Searches the scene for the FlowLayerStack on each press rather than caching it.
			FindObjectOfType<FlowLayerStack>().Activator.TopLayer.PushStateMachine(popupLayer, true, true, true);
		}

	}
	
}
