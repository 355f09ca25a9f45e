/*
 * Callback for a completed achievement, flagging whether it was retrieved from the server.
 */
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
	public delegate void AchievementCompletedHandler (Achievement achievement, bool retrievedFromServer);
}
