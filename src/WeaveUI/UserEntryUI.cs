using System;
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Users;
using UnityEngine;

namespace WeaveUI
{
	/// <summary>
	/// Base of an entry that stands for one user in a list. The list sets User, and listens to
	/// EntryDestroyedEvent to drop an entry that removes itself. The entry shows the user's name,
	/// and a click on it opens the user's profile.
	/// </summary>
	public class UserEntryUI : MonoBehaviour, ICommunicant
	{
		[SerializeField] UIElement userElement;

		IEventDispatcher communicationChannel;

		public event Action<UserEntryUI> EntryDestroyedEvent = delegate { };

		public IUser User { get; set; }

		protected virtual void Awake()
		{
			userElement.Get<StickyButton>().onClick.AddListener(OnUserClicked);
		}

		/// <summary>
		/// The list sets User after the entry wakes, so the name is shown here.
		/// </summary>
		protected void Start()
		{
			userElement.Get<UIElementTextSetting>().SetData(User.FullName);
		}

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
		{
			this.communicationChannel = communicationChannel;
		}

		protected void DispatchEntryDestroyedEvent()
		{
			EntryDestroyedEvent(this);
		}

		void OnUserClicked()
		{
			// The profile page reads its user from the history, so it is pushed before the event.
			ProfilePageUI.ProfilePageUser = User;
			communicationChannel.Invoke(new GoToProfileEvent());
		}
	}
}
