/*
 * Lists the states of a friend request, each with an explicit integer value.
 */
namespace Sticky.Utils.Weave
{
	public enum FriendRequestStatus
	{
		ACCEPTED = 0,
		DENIED = 1,
		BLOCKED = 2,
		PENDING = 3
	}
}
