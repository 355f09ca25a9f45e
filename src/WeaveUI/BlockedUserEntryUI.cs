/*
 * Turns one entry of a blocked-users list into an unblock action. Awake wires the button to
 * FriendsService.UnblockUser, passing the shown user's ID and full name. On success the cached
 * user record is rewritten and the entry removes itself.
 */
using UnityEngine;
using Sticky.Utils.Users;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using Sticky.Utils;
using Sticky.Utils.UIElements;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.NodeRuntime;

namespace WeaveUI
{
	public class BlockedUserEntryUI : UserEntryUI
	{
		[SerializeField] UIElement unblockButtonElement;

		FriendsService friendsService;
		WeaveUserService weaveUserService;

		StickyButton unblockButton { get { return this.unblockButtonElement.Get<StickyButton>(); } }

		protected override void Awake()
		{
			base.Awake();

			friendsService = GlobalServiceLocator.Instance.Get<FriendsService>();
			weaveUserService = GlobalServiceLocator.Instance.Get<WeaveUserService>();

			unblockButton.onClick.AddListener(OnUnblockButtonClicked);
		}
		
		void OnUnblockButtonClicked()
		{
			UnblockUser(User);
		}

		void UnblockUser(IUser user)
		{
			friendsService.UnblockUser(user.ID, user.FullName, UnblockUserHandler);
		}

		void UnblockUserHandler(bool success, IUser user, RequestError error)
		{
			// A failed unblock changes nothing: the entry stays and no error is shown.
			if (success)
			{
				// Empty strings, -1 and the UNKNOWN/FALSE flags overwrite the cached details of
				// the now-unblocked user.
				weaveUserService.UpdateOrCreateUser(user.ID, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, -1,
					UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN, UserBoolValue.FALSE, null);

				// The event fires before Destroy, while this entry still exists for listeners to
				// identify.
				DispatchEntryDestroyedEvent();
				Destroy(gameObject);
			}
		}
	}
}
