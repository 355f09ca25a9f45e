/*
 * Builds a FriendsService by taking its request service, request error resolver and user service
 * from the service locator it is given.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;

namespace Sticky.Utils.Weave
{
	public class FriendsServiceFactory : IServiceFactory<FriendsService>
	{
		public FriendsService Construct( IServiceLocator serviceLocator )
		{
			return new FriendsService(
				serviceLocator.Get<WeaveRequestService>(),
				serviceLocator.Get<WeaveRequestErrorResolver>(),
				serviceLocator.Get<WeaveUserService>() );
		}
	}
}
