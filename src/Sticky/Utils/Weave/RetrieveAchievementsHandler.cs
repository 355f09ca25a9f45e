/*
 * Callback for achievement retrieval, carrying server progress entries that default to null.
 */
using Sticky.Utils.ErrorHandling;

namespace Sticky.Utils.Weave
{
	public delegate void RetrieveAchievementsHandler (bool success, RequestError error, AchievementServerData[] progress = null);
}
