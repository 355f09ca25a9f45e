/*
 * Base service that keeps the given FeedService for subclasses to use.
 */
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
	public class PostService : IService
	{
		protected FeedService feedService;
		
		public PostService(FeedService feedService)
		{
			this.feedService = feedService;
		}
	}
}
