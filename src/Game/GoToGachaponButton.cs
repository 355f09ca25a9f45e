/*
 * Opens the gachapon by sending a GoToGachaponEvent when the button is clicked.
 */
using Sticky.Utils;
using Sticky.Utils.Injection;
using UnityEngine;

namespace Game
{
	public class GoToGachaponButton : MonoBehaviour, ICommunicant
	{
		[SerializeField]
		private StickyButton button;

		private IEventDispatcher communicationChannel;

		protected void Start()
		{
		}

		private void OnButtonClick()
		{
			communicationChannel.Invoke<GoToGachaponEvent>(new GoToGachaponEvent());
		}

		/// <summary>
		/// The click listener is added only here, so clicks do nothing before a channel is
		/// registered, and each registration adds another listener.
		/// </summary>
		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
			this.communicationChannel = communicationChannel;
			this.button.onClick.AddListener(OnButtonClick);
		}
	}
}
