using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Flow;
using Sticky.Utils.Injection;

namespace Sticky.Utils.UI
{
	/// <summary>
	/// Raises the chosen flow event on its channel when its button is pressed: a Unity Button, the
	/// StickyButton of a UIElement (the one named buttonID, if set), or both.
	/// </summary>
	public class ButtonEventSender : MonoBehaviour, ICommunicant
	{
		[SerializeField]
		UIElement buttonElement;
		[SerializeField]
		Button button;
		[SerializeField]
		string buttonID = string.Empty;
		[SerializeField, TypeDropdown(typeof(FlowEvent))]
		SerializedType eventToSend;

		IEventDispatcher communicationChannel;

		#region Unity LifeCycle
		void Awake()
		{
			if (button != null)
			{
				button.onClick.AddListener(OnEvent);
			}

			if (buttonElement != null)
			{
				buttonElement.Get<StickyButton>(buttonID).SubscribeToSubmit(OnEvent);
			}
		}
		#endregion

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
		{
			this.communicationChannel = communicationChannel;
		}

		/// <summary>
		/// Does nothing until a channel is registered; each press sends a new event of the chosen type.
		/// </summary>
		protected virtual void OnEvent()
		{
			if (communicationChannel != null)
			{
				communicationChannel.Invoke(eventToSend, Reflect.Instantiate(eventToSend.FullName));
			}
		}
	}
}
