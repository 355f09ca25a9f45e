/*
 * Callback reporting whether achievement progress was submitted, with any request error.
 */
using Sticky.Utils.ErrorHandling;

namespace Sticky.Utils.Weave
{
	public delegate void SubmitAchievementProgressHandler (bool success, RequestError error);
}
