using System;
using Sticky.Utils.Users;
using UnityEngine;

namespace WeaveUI
{
	/// <summary>
	/// Base of an entry that stands for one user in a list. The list sets User, and listens to
	/// EntryDestroyedEvent to drop an entry that removes itself.
	/// </summary>
	public class UserEntryUI : MonoBehaviour
	{
		public event Action<UserEntryUI> EntryDestroyedEvent = delegate { };

		public IUser User { get; set; }

		protected virtual void Awake()
		{
		}

		protected void DispatchEntryDestroyedEvent()
		{
			EntryDestroyedEvent(this);
		}
	}
}
