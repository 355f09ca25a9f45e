/*
 * Assembles WeaveLoginService from the locator. It adds a ConnectionChecker built here and any
 * authentication data that WeaveUserDataSwitcher cached before an app restart. Credentials live in
 * the local "weaveLogin" data packet, and attemptAutoLoginEvenWithoutCachedUser is passed as
 * false.
 */
using Sticky.Utils.Data;
using Sticky.Utils.Flow;
using Sticky.Utils.Server;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
    public class WeaveLoginServiceFactory : IServiceFactory<WeaveLoginService>
    {
        public WeaveLoginService Construct(IServiceLocator serviceLocator)
        {
            var globalEvents = serviceLocator.Get<GlobalEvents>();
            var popupService = serviceLocator.Get<PopupService>();
            //Check for the WeaveUserDataSwitcher to see if we have new data
            var weaveUserDataSwitcher = serviceLocator.Get<WeaveUserDataSwitcher>();
            // Taken and cleared in one step, so authentication data cached during a user switch
            // seeds only the first service built after the restart; on a normal start it is null.
            var authenticationData = weaveUserDataSwitcher.CachedAuthenticationData;
            weaveUserDataSwitcher.CachedAuthenticationData = null;
            var localDataManager = serviceLocator.Get<LocalDataManager>();
            var userData = localDataManager.GetDataPacket("weaveLogin", true);

            var pingServer = serviceLocator.Get<IPingServer>();

            var coroutineService = serviceLocator.Get<CoroutineService>();
            const bool attemptAutoLoginEvenWithoutCachedUser = false;
            var configData = serviceLocator.Get<WeaveConfigurationData>();
            // The same 10-second value is both the ConnectionChecker timeout and the service's
            // timeOutTime.
            const float timeout = 10.0f;
            // Built from the ping server with null as its third argument, and handed only to the
            // login service.
            var connectionChecker = new ConnectionChecker(coroutineService, pingServer, null, timeout);
            var loginService = new WeaveLoginService(configData,
                                                     popupService,
                                                     globalEvents,
                                                     userData,
                                                     localDataManager,
                                                     coroutineService,
                                                     attemptAutoLoginEvenWithoutCachedUser,
                                                     timeout,
                                                     connectionChecker,
                                                     serviceLocator.Get<WeaveRequestErrorResolver>(),
                                                     serviceLocator.Get<WeaveRequestService>(),
                                                     weaveUserDataSwitcher,
                                                     authenticationData);
            return loginService;
        }
    }
}
