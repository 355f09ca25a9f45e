/*
 * Builds the FeedService from the request service, Weave user service and Weave configuration that
 * the service locator supplies.
 */
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
	public class FeedServiceFactory : IServiceFactory<FeedService>
	{
		public FeedService Construct(IServiceLocator serviceLocator)
		{
			return new FeedService(serviceLocator.Get<WeaveRequestService>(), serviceLocator.Get<WeaveUserService>(), serviceLocator.Get<WeaveConfigurationData>());
		}
	}
}
