using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// Caches pending requests and friend counts locally and keeps them in line after each
	/// successful call, so reads do not need a server round trip.
	/// </summary>
	public class FriendsService : Sticky.Utils.Services.IService
	{
		// Delegates
		public delegate void AddFriendRequestHandler(bool success, IUser user, RequestError error, FriendRequest newFriendRequest);
		public delegate void FriendRequestHandler(bool success, IUser user, RequestError error);
		public delegate void FriendServiceRequestHandler(bool success, RequestError error);
		public delegate void RetrieveAmountOfFriendsForUserHandler(bool success, RequestError error, IUser user, int numFriends);
		public delegate void RetrieveFriendListRequestsHandler(bool success, RequestError error, IUser[] friends);
		public delegate void RetrieveFriendRequestsHandler(bool success, RequestError error, FriendRequest[] friendRequests);
		public delegate void FriendRequestAcceptedHandler(IUser newFriend);

		// Events
		public event FriendRequestAcceptedHandler FriendRequestAcceptedEvent =
			delegate (IUser newFriend) { };

		// Private variables
		private WeaveRequestService weaveRequestService;
		private WeaveRequestErrorResolver weaveRequestErrorResolver;
		private WeaveUserService weaveUserService;
		private List<FriendRequest> cachedSentPendingFriendRequests = new List<FriendRequest>();
		private List<FriendRequest> cachedReceivedPendingFriendRequests = new List<FriendRequest>();
		private Dictionary<IUser, int> numFriendsPerUser = new Dictionary<IUser, int>();

		public FriendsService(WeaveRequestService weaveRequestService, WeaveRequestErrorResolver weaveRequestErrorResolver, WeaveUserService weaveUserService)
		{
			this.weaveRequestErrorResolver = weaveRequestErrorResolver;
			this.weaveRequestService = weaveRequestService;
			this.weaveUserService = weaveUserService;
		}

		// Cached user list methods
		public bool UserHasPendingSentFriendRequest(IUser user)
		{
			foreach (FriendRequest friendRequest in this.cachedSentPendingFriendRequests)
			{
				if (friendRequest.Status == FriendRequestStatus.PENDING && friendRequest.Recipient == user)
				{
					return true;
				}
			}
			return false;
		}
		public bool HavePendingFriendRequestFromUser(IUser user)
		{
			foreach (FriendRequest friendRequest in this.cachedReceivedPendingFriendRequests)
			{
				if (friendRequest.Status == FriendRequestStatus.PENDING && friendRequest.Sender == user)
				{
					return true;
				}
			}
			return false;
		}
		public FriendRequest[] GetCachedPendingSentFriendRequests()
		{
			return this.cachedSentPendingFriendRequests.ToArray();
		}

		public FriendRequest[] GetCachedPendingReceivedFriendRequests()
		{
			return this.cachedReceivedPendingFriendRequests.ToArray();
		}

		public IUser[] GetCachedFriends()
		{
			List<IUser> friendsList = new List<IUser>();
			foreach (IUser user in this.weaveUserService.GetCachedUsers()) {
				if (user.IsFriend == UserBoolValue.TRUE)
				{
					friendsList.Add(user);
				}
			}
			return friendsList.ToArray();
		}

		public IUser[] GetCachedBlockedUsers()
		{
			List<IUser> blockedUsersList = new List<IUser>();
			foreach (IUser user in this.weaveUserService.GetCachedUsers()) {
				if (user.IsBlocked == UserBoolValue.TRUE)
				{
					blockedUsersList.Add(user);
				}
			}
			return blockedUsersList.ToArray();
		}

		// API calls
		public void RetrieveAllFriendData(FriendServiceRequestHandler callback)
		{
			// Fetches requests of every status, so both pending caches are rebuilt and the block
			// flags are reset from the response.
			this.RetrieveFriendRequests(delegate(bool success, RequestError error, FriendRequest[] friendRequests) {
				callback(success, error);
			});
		}

		public void RetrieveFriends(RetrieveFriendListRequestsHandler callback)
		{
			RetrieveFriendRequestsHandler requestCallback = delegate(bool success, RequestError error, FriendRequest[] friendRequests) {
				IUser[] accpetedFriendRequestsOtherUsers = this.ParseOtherUsersFromFriendRequestsByStatus(friendRequests, new List<FriendRequestStatus>() { FriendRequestStatus.ACCEPTED });
				if (success) {
					// The current user's friend count is overwritten only on success, using the
					// number of accepted requests that were returned.
					this.numFriendsPerUser.SetOrCreate(this.weaveUserService.GetCachedCurrentUser(), accpetedFriendRequestsOtherUsers.Length);
				}
				callback(success, error, accpetedFriendRequestsOtherUsers);
			};

			this.PerformRetrieveFriendRequests(new List<FriendRequestStatus>() { FriendRequestStatus.ACCEPTED }, requestCallback);
		}

		public void RetrieveBlockedFriends(RetrieveFriendListRequestsHandler callback)
		{
			RetrieveFriendRequestsHandler requestCallback = delegate(bool success, RequestError error, FriendRequest[] friendRequests) {
				callback(success, error, this.ParseOtherUsersFromFriendRequestsByStatus(friendRequests, new List<FriendRequestStatus>() { FriendRequestStatus.BLOCKED }));
			};

			this.PerformRetrieveFriendRequests(new List<FriendRequestStatus>() { FriendRequestStatus.BLOCKED }, requestCallback);
		}

		public void RetrieveSentPendingFriendRequests(RetrieveFriendListRequestsHandler callback)
		{
			RetrieveFriendRequestsHandler requestCallback = delegate(bool success, RequestError error, FriendRequest[] friendRequests) {
				callback(success, error, this.ParseOtherUsersFromFriendRequestsByStatus(friendRequests, new List<FriendRequestStatus>() { FriendRequestStatus.PENDING }, true));
			};

			this.PerformRetrieveFriendRequests(new List<FriendRequestStatus>() { FriendRequestStatus.PENDING }, requestCallback);
		}

		public void RetrieveReceivedPendingFriendRequests(RetrieveFriendListRequestsHandler callback)
		{
			RetrieveFriendRequestsHandler requestCallback = delegate(bool success, RequestError error, FriendRequest[] friendRequests) {
				callback(success, error, this.ParseOtherUsersFromFriendRequestsByStatus(friendRequests, new List<FriendRequestStatus>() { FriendRequestStatus.PENDING }, false, true));
			};

			this.PerformRetrieveFriendRequests(new List<FriendRequestStatus>() { FriendRequestStatus.PENDING }, requestCallback);
		}

		public void RetrieveFriendRequests(RetrieveFriendRequestsHandler callback, List<FriendRequestStatus> statusFilter = null)
		{
			if (statusFilter == null) {
				statusFilter = new List<FriendRequestStatus>();
			}
			this.PerformRetrieveFriendRequests(statusFilter, callback);
		}

		public void AddFriend(string userID, string loginId, AddFriendRequestHandler callback)
		{
			FriendRequestHandler requestCallback = delegate(bool success, IUser user, RequestError error) {
				FriendRequest newFriendRequest = null;
				if (success)
				{
					// The new request is added to the sent-pending cache locally, so
					// UserHasPendingSentFriendRequest is true right away without fetching again.
					// It uses UtcNow for both its created and updated times.
					newFriendRequest = new FriendRequest(FriendRequestStatus.PENDING, DateTime.UtcNow, DateTime.UtcNow, this.weaveUserService.GetCachedCurrentUser(), user);
					this.cachedSentPendingFriendRequests.Add(newFriendRequest);
				}
				callback(success, user, error, newFriendRequest);
			};

			this.PerformRequestAndTryToResolveIssuesOnce("users/me/friendships/add", userID, loginId, requestCallback);
		}

		public void AcceptFriendRequest(string userID, string loginId, FriendRequestHandler callback)
		{
			FriendRequestHandler requestCallback = delegate(bool success, IUser user, RequestError error) {
				if (success)
				{
					// Counts are only adjusted for users whose count is already cached. An unknown
					// count stays unknown rather than starting from zero.
					if (this.weaveUserService.GetCachedUser(userID) != null && this.numFriendsPerUser.ContainsKey(this.weaveUserService.GetCachedUser(userID)))
					{
						this.numFriendsPerUser[this.weaveUserService.GetCachedUser(userID)]++;
					}
					if (this.numFriendsPerUser.ContainsKey(this.weaveUserService.GetCachedCurrentUser()))
					{
						this.numFriendsPerUser[this.weaveUserService.GetCachedCurrentUser()]++;
					}
					this.RemoveCachedReceivedFriendRequest(userID);
					// The friend flag is set TRUE before the event fires, so listeners see the new
					// friend already marked as a friend.
					var newFriend = this.weaveUserService.UpdateOrCreateUser(userID, loginId, string.Empty, string.Empty, string.Empty, string.Empty, -1, UserBoolValue.UNKNOWN, UserBoolValue.TRUE, UserBoolValue.UNKNOWN);
					this.FriendRequestAcceptedEvent(newFriend);
				}
				// The callback user is built from userID and loginId with all flags UNKNOWN, so
				// any flag already set on that user is kept, not the user the server returned.
				callback(success, this.weaveUserService.UpdateOrCreateUser(userID, loginId, string.Empty, string.Empty, string.Empty, string.Empty, -1, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN), error);
			};

			this.PerformRequestAndTryToResolveIssuesOnce("users/me/friendships/accept", userID, loginId, requestCallback);
		}

		public void DeclineFriendRequest(string userID, string loginId, FriendRequestHandler callback)
		{
			FriendRequestHandler requestCallback = delegate(bool success, IUser user, RequestError error) {
				if (success)
				{
					this.RemoveCachedReceivedFriendRequest(userID);
				}
				callback(success, this.weaveUserService.UpdateOrCreateUser(userID, loginId, string.Empty, string.Empty, string.Empty, string.Empty, -1, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN), error);
			};

			this.PerformRequestAndTryToResolveIssuesOnce("users/me/friendships/deny", userID, loginId, requestCallback);
		}

		public void CancelFriendRequest(string userID, string loginId, FriendRequestHandler callback)
		{
			FriendRequestHandler requestCallback = delegate(bool success, IUser user, RequestError error) {
				if (success)
				{
					this.RemoveCachedSentFriendRequest(userID);
					// Cancelling clears the recipient's friend flag as well as removing the cached
					// sent request.
					this.weaveUserService.UpdateOrCreateUser(userID, loginId, string.Empty, string.Empty, string.Empty, string.Empty, -1, UserBoolValue.UNKNOWN, UserBoolValue.FALSE, UserBoolValue.UNKNOWN);
				}
				callback(success, this.weaveUserService.UpdateOrCreateUser(userID, loginId, string.Empty, string.Empty, string.Empty, string.Empty, -1, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN), error);
			};

			this.PerformRequestAndTryToResolveIssuesOnce("users/me/friendships/unfriend", userID, loginId, requestCallback);
		}

		public void RemoveFriend(string userID, string loginId, FriendRequestHandler callback)
		{
			FriendRequestHandler requestCallback = delegate(bool success, IUser user, RequestError error) {
				if (success)
				{
					if (this.weaveUserService.GetCachedUser(userID) != null && this.numFriendsPerUser.ContainsKey(this.weaveUserService.GetCachedUser(userID)))
					{
						this.numFriendsPerUser[this.weaveUserService.GetCachedUser(userID)]--;
					}
					if (this.numFriendsPerUser.ContainsKey(this.weaveUserService.GetCachedCurrentUser()))
					{
						this.numFriendsPerUser[this.weaveUserService.GetCachedCurrentUser()]--;
					}
					this.weaveUserService.UpdateOrCreateUser(userID, loginId, string.Empty, string.Empty, string.Empty, string.Empty, -1, UserBoolValue.UNKNOWN, UserBoolValue.FALSE, UserBoolValue.UNKNOWN);
				}
				callback(success, this.weaveUserService.UpdateOrCreateUser(userID, loginId, string.Empty, string.Empty, string.Empty, string.Empty, -1, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN), error);
			};

			this.PerformRequestAndTryToResolveIssuesOnce("users/me/friendships/unfriend", userID, loginId, requestCallback);
		}

		public void BlockUser(string userID, string loginId, FriendRequestHandler callback)
		{
			FriendRequestHandler requestCallback = delegate(bool success, IUser user, RequestError error) {
				if (success)
				{
					// The counts drop only if the cached user was a friend before blocking,
					// because blocking also ends the friendship. A user who is not cached is
					// skipped here.
					if (this.weaveUserService.GetCachedUser(userID) != null && this.weaveUserService.GetCachedUser(userID).IsFriend == UserBoolValue.TRUE)
					{
						if (this.numFriendsPerUser.ContainsKey(this.weaveUserService.GetCachedUser(userID)))
						{
							this.numFriendsPerUser[this.weaveUserService.GetCachedUser(userID)]--;
						}
						if (this.numFriendsPerUser.ContainsKey(this.weaveUserService.GetCachedCurrentUser()))
						{
							this.numFriendsPerUser[this.weaveUserService.GetCachedCurrentUser()]--;
						}
					}
					this.weaveUserService.UpdateOrCreateUser(userID, loginId, string.Empty, string.Empty, string.Empty, string.Empty, -1, UserBoolValue.UNKNOWN, UserBoolValue.FALSE, UserBoolValue.TRUE);
				}
				callback(success, this.weaveUserService.UpdateOrCreateUser(userID, loginId, string.Empty, string.Empty, string.Empty, string.Empty, -1, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN), error);
			};

			this.PerformRequestAndTryToResolveIssuesOnce("users/me/friendships/block", userID, loginId, requestCallback);
		}

		public void UnblockUser(string userID, string loginId, FriendRequestHandler callback)
		{
			FriendRequestHandler requestCallback = delegate(bool success, IUser user, RequestError error) {
				if (success)
				{
					this.weaveUserService.UpdateOrCreateUser(userID, loginId, string.Empty, string.Empty, string.Empty, string.Empty, -1, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN, UserBoolValue.FALSE);
				}
				callback(success, this.weaveUserService.UpdateOrCreateUser(userID, loginId, string.Empty, string.Empty, string.Empty, string.Empty, -1, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN), error);
			};

			this.PerformRequestAndTryToResolveIssuesOnce("users/me/friendships/unblock", userID, loginId, requestCallback);
		}

		/// <summary>
		/// Returns -1 when the user is null or their count has not been cached yet.
		/// </summary>
		public int GetCachedNumberOfFriendsForUser(IUser user)
		{
			if (user != null && this.numFriendsPerUser.ContainsKey(user)) {
				return this.numFriendsPerUser[user];
			}

			return -1;
		}

		public void RetrieveNumberOfFriendsForUsers(IUser user, RetrieveAmountOfFriendsForUserHandler callback)
		{
			// A cached count is returned at once and does not refresh the count from the server.
			if (user != null && this.numFriendsPerUser.ContainsKey(user)) {
				callback(true, null, user, this.numFriendsPerUser[user]);
				return;
			}

			RetrieveAmountOfFriendsForUserHandler requestCallback = delegate(bool success, RequestError error, IUser callbackUser, int numFriends) {
				if (success) {
					this.numFriendsPerUser.SetOrCreate(callbackUser, numFriends);
				}
				callback(success, error, callbackUser, numFriends);
			};

			this.PerformRetrieveNumberOfFriendsForUsers(user, requestCallback);
		}

		private void PerformRetrieveNumberOfFriendsForUsers(IUser user, RetrieveAmountOfFriendsForUserHandler callback, bool isRetry = false)
		{
			RetrieveAmountOfFriendsForUserHandler requestCallback = delegate(bool success, RequestError error, IUser callbackUser, int numFriends) {
				// There is only one retry: the retried call passes isRetry true, so a second
				// failure goes straight to the caller without another resolve attempt.
				if (success || isRetry) {
					// The user passed in is reported rather than callbackUser, which is null on
					// failure, so the caller always gets back the user it asked about.
					callback(success, error, user, numFriends);
				} else {
					this.weaveRequestErrorResolver.ResolveError(error, delegate(bool resolveSuccess) {
						if (resolveSuccess)
						{
							this.PerformRetrieveNumberOfFriendsForUsers(user, callback, true);
						}
						else {
							callback(success, error, user, numFriends);
						}
					});
				}
			};	

			this.PerformRetrieveNumberOfFriendsForUsersRequest(user, requestCallback);
		}

		// Helper methods
		private void PerformRetrieveNumberOfFriendsForUsersRequest(IUser user, RetrieveAmountOfFriendsForUserHandler callback)
		{
			this.weaveRequestService.PerformRequest("users/" + user.ID + "/profile", true, delegate(WeaveRequestResult result) {
				if (result.Error != null)
				{
					callback(false, result.Error, null, 0);
					return;
				}
				DataContainer responseData = DataContainerJSONSerializer.Deserialize(result.ResponseText);
				// The response must hold data.friendships. Otherwise it counts as failure with an
				// "INVALID_DATA" error, and the count is never cached.
				if (!responseData.ContainsKey("data") || !responseData.GetDataContainer("data").ContainsKey("friendships")) {
					Logger.LogError("[Social]", this, "data not found");
					callback(false, new RequestError("INVALID_DATA", result), null, 0);
					return;
				}

				callback(true, null, user, responseData.GetDataContainer("data").GetInt("friendships"));
			});
		}

		private void RemoveCachedSentFriendRequest(string userID)
		{
			// Iterating backwards lets RemoveAt run during the loop without skipping elements.
			// Every request to or from that user is removed.
			for (int i = this.cachedSentPendingFriendRequests.Count - 1; i >= 0; i--)
			{
				IUser recipientUser = this.cachedSentPendingFriendRequests[i].Recipient;
				if (recipientUser.ID == userID)
				{
					this.cachedSentPendingFriendRequests.RemoveAt(i);
				}
			}
		}

		private void RemoveCachedReceivedFriendRequest(string userID)
		{
			for (int i = this.cachedReceivedPendingFriendRequests.Count - 1; i >= 0; i--)
			{
				IUser senderUser = this.cachedReceivedPendingFriendRequests[i].Sender;
				if (senderUser.ID == userID)
				{
					this.cachedReceivedPendingFriendRequests.RemoveAt(i);
				}
			}
		}

		private void UpdateCachedFriendRequests(List<FriendRequestStatus> statusFilter, List<FriendRequest> friendRequests)
		{
			// Clear the pending requests lists
			if (statusFilter.Count == 0 || statusFilter.Contains(FriendRequestStatus.PENDING)) {
				this.cachedReceivedPendingFriendRequests.Clear();
				this.cachedSentPendingFriendRequests.Clear();
			}

			// Fill the pending lists with new friend requests
			foreach (FriendRequest friendRequest in friendRequests)
			{
				if (friendRequest.Status == FriendRequestStatus.PENDING)
				{
					if (friendRequest.Sender.IsYou == UserBoolValue.TRUE)
					{
						this.cachedSentPendingFriendRequests.Add(friendRequest);
					}
					else
					{
						this.cachedReceivedPendingFriendRequests.Add(friendRequest);
					}
				}
				else if (friendRequest.Status == FriendRequestStatus.ACCEPTED || friendRequest.Status == FriendRequestStatus.DENIED)
				{
					if (friendRequest.Sender.IsYou == UserBoolValue.TRUE)
					{
						this.cachedSentPendingFriendRequests.Remove(friendRequest);
					}
					else
					{
						this.cachedReceivedPendingFriendRequests.Remove(friendRequest);
					}
				}
			}
		}

		private void PerformRetrieveFriendRequests(List<FriendRequestStatus> statusFilter, RetrieveFriendRequestsHandler callback, bool isRetry = false)
		{
			RetrieveFriendRequestsHandler requestCallback = delegate(bool success, RequestError error, FriendRequest[] friendRequests) {
				// Same single retry rule as the other request paths. The statusFilter is reused
				// unchanged on the retry, so the cache update behaves the same either way.
				if (success || isRetry) {
					callback(success, error, friendRequests);
				} else {
					this.weaveRequestErrorResolver.ResolveError(error, delegate(bool resolveSuccess) {
						if (resolveSuccess)
						{
							this.PerformRetrieveFriendRequests(statusFilter, callback, true);
						}
						else {
							callback(success, error, friendRequests);
						}
					});
				}
			};	

			this.PerformRetrieveFriendRequestsRequest(statusFilter, requestCallback);
		}

		// Helper methods
		private void PerformRetrieveFriendRequestsRequest(List<FriendRequestStatus> statusFilter, RetrieveFriendRequestsHandler callback)
		{
			string url = "users/me/friendships/";
			// Builds "users/me/friendships/?statuses=a,b,...". With an empty filter no query
			// string is added. The loop from index 1 adds a comma before each further status, for
			// example [ACCEPTED, BLOCKED] gives "?statuses=accepted,blocked".
			if (statusFilter.Count > 0)
			{
				url += "?statuses=" + this.ParseStatus(statusFilter[0]);
			}
			for (int i = 1; i < statusFilter.Count; i++)
			{
				url += "," + this.ParseStatus(statusFilter[i]);
			}
			this.weaveRequestService.PerformRequest(url, true, delegate(WeaveRequestResult result) {
				this.ProcessFriendRequestsRequestResult(statusFilter, result, callback);
			});
		}

		private IUser[] ParseOtherUsersFromFriendRequestsByStatus(FriendRequest[] friendRequests, List<FriendRequestStatus> statusses, bool userMustBeSender = false, bool userMustBeRecipient = false)
		{
			List<IUser> users = new List<IUser>();
			// A failed fetch passes null requests, and this returns an empty array so callers can
			// always iterate the result.
			if (friendRequests == null) {
				return users.ToArray();
			}

			foreach (FriendRequest friendRequest in friendRequests)
			{
				// Skips requests whose direction is wrong. With userMustBeSender, requests where
				// the current user is the recipient are dropped. With userMustBeRecipient,
				// requests where the current user is the sender are dropped.
				if (friendRequest.Sender.IsYou == UserBoolValue.TRUE && userMustBeRecipient == true || friendRequest.Recipient.IsYou == UserBoolValue.TRUE && userMustBeSender == true) {
					continue;
				}
				if (statusses.Contains(friendRequest.Status)) {
					IUser user;
					// The returned user is always the other party of the request, never the
					// current user.
					if (friendRequest.Sender.IsYou == UserBoolValue.TRUE)
					{
						user = friendRequest.Recipient;
					} else {
						user = friendRequest.Sender;
					}

					users.Add(user);
				}
			}

			return users.ToArray();
		}

		private void ProcessFriendRequestsRequestResult(List<FriendRequestStatus> statusFilter, WeaveRequestResult result, RetrieveFriendRequestsHandler callback)
		{
			if (result.Error != null)
			{
				callback(false, result.Error, null);
				return;
			}
			DataContainer dataContainer = DataContainerJSONSerializer.Deserialize(result.ResponseText);
			DataContainer[] friendRequestDataContainers = dataContainer.GetDataContainerArray("data");
			// A missing "data" array counts as success with an empty result, and it returns before
			// the block reset and before the pending caches are touched.
			if (friendRequestDataContainers == null)
			{
				callback(true, null, new FriendRequest[] { });
				return;
			}

			// Every cached user is marked not blocked before parsing, so only users that appear in
			// a BLOCKED request in this response end up blocked. The reset runs only when the
			// filter is empty or includes BLOCKED, so the response can restore the flags.
			if (statusFilter.Count == 0 || statusFilter.Contains(FriendRequestStatus.BLOCKED))
			{
				this.ResetAllUserBlockedStatus();
			}

			List<FriendRequest> friendRequests = new List<FriendRequest>();
			foreach (DataContainer friendRequestDataContainer in friendRequestDataContainers)
			{
				FriendRequestStatus status = this.ParseStatus(friendRequestDataContainer.GetString("status"));
				DateTime createdAt;
				DateTime.TryParse(friendRequestDataContainer.GetString("created_at"), out createdAt);
				DateTime updatedAt;
				DateTime.TryParse(friendRequestDataContainer.GetString("updated_at"), out updatedAt);
				// The current user's ID is compared with the sender's integer id turned into a
				// string, so the cached ID must be that same decimal form for senderIsYou to be
				// true.
				bool senderIsYou = this.weaveUserService.GetCachedCurrentUser().ID == friendRequestDataContainer.GetDataContainer("sender").GetInt("id").ToString();
				UserBoolValue senderIsFriend = UserBoolValue.UNKNOWN;
				if (status == FriendRequestStatus.ACCEPTED)
				{
					senderIsFriend = UserBoolValue.TRUE;
				}
				else if (status == FriendRequestStatus.DENIED)
				{
					senderIsFriend = UserBoolValue.FALSE;
				}
				UserBoolValue senderIsBlocked = UserBoolValue.UNKNOWN;
				if (status == FriendRequestStatus.BLOCKED)
				{
					senderIsBlocked = UserBoolValue.TRUE;
				}
				// The sender and recipient take mirrored flags: whichever side is the current user
				// gets IsYou TRUE and never gets the friend or blocked state, and the other side
				// gets the state derived from the status. For example, an ACCEPTED request sent by
				// the current user marks the recipient as a friend.
				var sender = this.weaveUserService.UpdateOrCreateUser(friendRequestDataContainer.GetDataContainer("sender").GetInt("id").ToString(), friendRequestDataContainer.GetDataContainer("sender").GetString("username"), friendRequestDataContainer.GetDataContainer("sender").GetString("picture"), string.Empty, string.Empty, string.Empty, -1, senderIsYou ? UserBoolValue.TRUE : UserBoolValue.FALSE, senderIsYou ? UserBoolValue.FALSE : senderIsFriend, senderIsYou ? UserBoolValue.FALSE : senderIsBlocked);
				var recipient = this.weaveUserService.UpdateOrCreateUser(friendRequestDataContainer.GetDataContainer("recipient").GetInt("id").ToString(), friendRequestDataContainer.GetDataContainer("recipient").GetString("username"), friendRequestDataContainer.GetDataContainer("recipient").GetString("picture"), string.Empty, string.Empty, string.Empty, -1, senderIsYou ? UserBoolValue.FALSE : UserBoolValue.TRUE, senderIsYou ? senderIsFriend : UserBoolValue.FALSE, senderIsYou ? senderIsBlocked : UserBoolValue.FALSE);
				friendRequests.Add(new FriendRequest(status, createdAt, updatedAt, sender, recipient));
			}
			// The caches are refreshed only after every request in the response has been turned
			// into a FriendRequest and its users updated.
			this.UpdateCachedFriendRequests(statusFilter, friendRequests);
			callback(true, result.Error, friendRequests.ToArray());
		}

		private void ResetAllUserBlockedStatus()
		{
			IUser[] allCachedUsers = this.weaveUserService.GetCachedUsers();
			// The blocked flags are changed on the cached instances and then saved once for all of
			// them.
			foreach (IUser friend in allCachedUsers)
			{
				friend.SetIsBlocked(UserBoolValue.FALSE);
			}
			this.weaveUserService.Save();
		}

		private string ParseStatus(FriendRequestStatus status)
		{
			switch (status)
			{
				case FriendRequestStatus.ACCEPTED:
					return "accepted";
				case FriendRequestStatus.BLOCKED:
					return "blocked";
				case FriendRequestStatus.DENIED:
					return "denied";
				case FriendRequestStatus.PENDING:
					return "pending";
			}

			// An unmapped status is logged and falls back to "pending", so the query still runs.
			Logger.LogError("[Data]", this, "Cannot parse friend request status " + status + ".");
			return "pending";
		}

		private FriendRequestStatus ParseStatus(string statusString)
		{
			switch (statusString)
			{
				case "accepted":
					return FriendRequestStatus.ACCEPTED;
				case "blocked":
					return FriendRequestStatus.BLOCKED;
				case "denied":
					return FriendRequestStatus.DENIED;
				case "pending":
					return FriendRequestStatus.PENDING;
			}

			// An unknown status string from the server is logged and treated as PENDING, so the
			// request lands in a pending cache.
			Logger.LogError("[Data]", this, "Cannot parse friend request status '" + statusString + "'.");
			return FriendRequestStatus.PENDING;
		}

		private void PerformRequestAndTryToResolveIssuesOnce(string url, string userID, string loginId, FriendRequestHandler callback, bool isRetry = false)
		{
			FriendRequestHandler requestHandler = delegate(bool success, IUser user, RequestError error) {
				// There is one resolve-and-retry cycle. If the resolver fails, the caller gets the
				// original error. If the retry fails, the caller gets the retry's error.
				if (success || isRetry) {
					callback(success, user, error);
				} else {
					this.weaveRequestErrorResolver.ResolveError(error, delegate(bool resolveSuccess) {
						if (resolveSuccess)
						{
							this.PerformRequestAndTryToResolveIssuesOnce(url, userID, loginId, callback, true);
						}
						else {
							callback(success, user, error);
						}
					});
				}
			};	

			this.PerformWeaveRequest(url, userID, loginId, requestHandler);
		}

		private void PerformWeaveRequest(string url, string userID, string loginId, FriendRequestHandler callback)
		{
			LoggedWWWForm requestData = new LoggedWWWForm();
			// An email is preferred over a username. A loginId that is neither valid email nor
			// valid username adds no field, so only user_id identifies the target.
			if (WeaveInputValidation.IsValidEmail(loginId))
			{
				requestData.AddField("email", loginId);
			}
			else if (WeaveInputValidation.IsValidUsername(loginId))
			{
				requestData.AddField("username", loginId);
			}
			if (!string.IsNullOrEmpty(userID))
			{
				requestData.AddField("user_id", userID);
			}
			this.weaveRequestService.PerformRequest(url, true, delegate(WeaveRequestResult result) {
				IUser user = null;
				if (result.Error == null)
				{
					DataContainer dataContainer = DataContainerJSONSerializer.Deserialize(result.ResponseText);
					if (dataContainer != null && dataContainer.ContainsKey("data"))
					{
						DataContainer userData = dataContainer.GetDataContainer("data");
						// A missing id turns into "-1", which creates or updates a cached user
						// with that ID.
						string userIdFromResult = userData.GetInt("id", -1).ToString();
                        string userNameFromResult = userData.GetString("username");
                        string userPictureFromResult = userData.GetString("picture");
						user = this.weaveUserService.UpdateOrCreateUser(userIdFromResult, userNameFromResult, userPictureFromResult, string.Empty, string.Empty, string.Empty, -1, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN);
					}
				}
				// Success depends only on there being no request error. The user can still be null
				// when the response has no "data".
				callback(result.Error == null, user, result.Error);
			}, requestData);
		}
	}
}
