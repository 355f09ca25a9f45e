using Sticky.Utils.Server;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// The game's IPingServer pings the Weave server of the configuration.
	/// </summary>
	public class WeavePingServerFactory : IServiceFactory<IPingServer>
	{
		public IPingServer Construct(IServiceLocator serviceLocator)
		{
			return new WeavePingServer(serviceLocator.Get<CoroutineService>(), serviceLocator.Get<WeaveConfigurationData>().WeaveURL);
		}
	}
}
