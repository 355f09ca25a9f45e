/*
 * Builds a WeaveUserService from dependencies taken from the service locator, handing it the
 * weaveUserData packet from LocalDataManager as its stored user data.
 */
using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
	public class WeaveUserServiceFactory : IServiceFactory<WeaveUserService>
	{
		public WeaveUserServiceFactory() {}
		public WeaveUserService Construct(IServiceLocator serviceLocator)
		{
			GlobalEvents globalEvents = serviceLocator.Get<GlobalEvents>();
			LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
			// The LocalDataManager that supplies this packet is also passed to the service, and
			// the base class receives both.
			DataPacket userData = localDataManager.GetDataPacket("weaveUserData");
			WeaveLoginService loginService = serviceLocator.Get<WeaveLoginService>();
			WeaveRequestErrorResolver weaveRequestErrorResolver = serviceLocator.Get<WeaveRequestErrorResolver>();
			WeaveRequestService weaveRequestService = serviceLocator.Get<WeaveRequestService>();

			return new WeaveUserService(loginService, weaveRequestErrorResolver, weaveRequestService, globalEvents, userData, localDataManager);
		}
	}
}
