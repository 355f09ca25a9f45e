/*
 * Builds the main-thread service, passing in the callback service fetched from the locator.
 */
namespace Sticky.Utils.Services
{
    public class MainThreadServiceFactory : IServiceFactory<MainThreadService>
    {
        public MainThreadService Construct(IServiceLocator serviceLocator)
        {
            return new MainThreadService(serviceLocator.Get<UnityCallbackService>());
        }
    }
}
