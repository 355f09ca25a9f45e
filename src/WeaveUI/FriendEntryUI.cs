using UnityEngine;
using Sticky.Utils.Users;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;

namespace WeaveUI
{
	/// <summary>
	/// A friend in the Friends List UI, with a button that blocks the friend.
	/// </summary>
	public class FriendEntryUI : UserEntryUI
	{
		[SerializeField] UIElement blockButtonElement;

		FriendsService friendsService;

		StickyButton blockButton { get { return this.blockButtonElement.Get<StickyButton>(); } }

		protected override void Awake()
		{
			base.Awake();

			friendsService = GlobalServiceLocator.Instance.Get<FriendsService>();

			blockButton.onClick.AddListener(OnBlockButtonClicked);
		}

		void OnBlockButtonClicked()
		{
			friendsService.BlockUser(User.ID, User.FullName, BlockUserHandler);
		}

		void BlockUserHandler(bool success, IUser user, RequestError error)
		{
			if (success)
			{
				// The blocked user leaves the friends; the list moves it to the blocked users.
				DispatchEntryDestroyedEvent();
				Destroy(gameObject);
			}
		}
	}
}
