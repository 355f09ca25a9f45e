using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;

namespace WeaveUI
{
	/// <summary>
	/// The Friends List UI: the user's friends, the friend requests received (the pip by the add
	/// button shows there are some) and the blocked users, each an entry that sets off a refresh
	/// when it removes itself. A request sent with the AddFriendUI refreshes it too.
	/// </summary>
	public class FriendsListUI : MonoBehaviour, ICommunicant
	{
		[SerializeField] AddFriendUI addFriendUI;
		[SerializeField] FriendRequestPipUI friendRequestPip;
		[SerializeField] Transform friendsRoot;
		[SerializeField] Transform receivedRequestsRoot;
		[SerializeField] Transform blockedUsersRoot;
		[SerializeField] GameObject friendEntryPrefab;
		[SerializeField] GameObject receivedRequestEntryPrefab;
		[SerializeField] GameObject blockedUserEntryPrefab;

		FriendsService friendsService;
		IEventDispatcher communicationChannel;
		List<UserEntryUI> entries = new List<UserEntryUI>();

		protected void Awake()
		{
			friendsService = GlobalServiceLocator.Instance.Get<FriendsService>();
			addFriendUI.NewFriendRequestAddedEvent += request => Refresh();
		}

		protected void Start()
		{
			Refresh();
		}

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
		{
			this.communicationChannel = communicationChannel;
		}

		void Refresh()
		{
			friendsService.RetrieveAllFriendData(OnFriendDataRetrieved);
		}

		void OnFriendDataRetrieved(bool success, RequestError error)
		{
			// The answer can come after the screen is gone.
			if (!this || !success)
			{
				return;
			}

			foreach (UserEntryUI entry in entries)
			{
				Destroy(entry.gameObject);
			}
			entries.Clear();

			FriendRequest[] receivedRequests = friendsService.GetCachedPendingReceivedFriendRequests();
			friendRequestPip.SetPipSelected(receivedRequests.Length > 0);

			foreach (IUser friend in friendsService.GetCachedFriends())
			{
				AddEntry(friendEntryPrefab, friendsRoot, friend);
			}
			foreach (FriendRequest request in receivedRequests)
			{
				AddEntry(receivedRequestEntryPrefab, receivedRequestsRoot, request.Sender);
			}
			foreach (IUser blockedUser in friendsService.GetCachedBlockedUsers())
			{
				AddEntry(blockedUserEntryPrefab, blockedUsersRoot, blockedUser);
			}
		}

		void AddEntry(GameObject prefab, Transform root, IUser user)
		{
			UserEntryUI entry = Instantiate(prefab, root).GetComponent<UserEntryUI>();
			entry.User = user;
			entry.RegisterCommunicationChannel(communicationChannel);
			entry.EntryDestroyedEvent += destroyedEntry => Refresh();
			entries.Add(entry);
		}
	}
}
