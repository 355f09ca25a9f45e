using Sticky.Utils.ErrorHandling;

namespace Sticky.Utils.Weave.FeedServer
{
	/// <summary>
	/// post is the message as posted, or the message given when posting failed.
	/// </summary>
	public delegate void FeedMessagePostHandler(bool success, RequestError error, PostData post);
}
