/*
 * Builds a WeaveRequestService from the Weave configuration and shared services taken from the
 * locator. The URL, app ID and secure client key come from configuration, and the locator itself
 * is passed on as well.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;

namespace Sticky.Utils.Weave
{
	public class WeaveRequestServiceFactory : IServiceFactory<WeaveRequestService>
	{
		public WeaveRequestService Construct( IServiceLocator serviceLocator )
		{
			var weaveConfigurationData = serviceLocator.Get<WeaveConfigurationData>();
			var weaveURL = weaveConfigurationData.WeaveURL;
			var weaveAppId = weaveConfigurationData.WeaveAppID;
			var weaveSecureClientKeyValue = weaveConfigurationData.weaveSecureClientKey;
			// A fixed 10-second timeout, set here and not read from configuration.
			var requestTimeoutInSeconds = 10f;

			return new WeaveRequestService(
				serviceLocator,
				serviceLocator.Get<CoroutineService>(),
				serviceLocator.Get<WeaveRequestErrorResolver>(),
				serviceLocator.Get<GlobalEvents>(),
				weaveSecureClientKeyValue,
				requestTimeoutInSeconds,
				weaveURL,
				weaveAppId );
		}
	}
}
