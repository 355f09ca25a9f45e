/*
 * Immutable friend request record: the constructor stores status, creation and update times,
 * sender and recipient in readonly fields that cannot change afterwards.
 */
using System;
using Sticky.Utils.Users;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// A representation of a friend request.
	/// </summary>
	public class FriendRequest
	{
		public readonly FriendRequestStatus Status;
		public readonly DateTime CreationDateUTC;
		public readonly DateTime UpdateDateUTC;
		public readonly IUser Sender;
		public readonly IUser Recipient;

		/// <summary>
		/// The DateTime values are stored as given; no UTC conversion happens here.
		/// </summary>
		public FriendRequest(FriendRequestStatus status, DateTime creationDateUTC, DateTime updateDateUTC, IUser sender, IUser recipient)
		{
			Status = status;
			CreationDateUTC = creationDateUTC;
			UpdateDateUTC = updateDateUTC;
			Sender = sender;
			Recipient = recipient;
		}
	}
}
