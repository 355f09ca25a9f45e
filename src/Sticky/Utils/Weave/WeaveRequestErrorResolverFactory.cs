/*
 * Creates a WeaveRequestErrorResolver that keeps the given locator and looks up the login service
 * from it each time one is needed.
 */
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
    public class WeaveRequestErrorResolverFactory : IServiceFactory<WeaveRequestErrorResolver>
    {
        public WeaveRequestErrorResolverFactory()
        {
        }


        public WeaveRequestErrorResolver Construct(IServiceLocator serviceLocator)
        {
            return new WeaveRequestErrorResolver(serviceLocator);
        }
    }
}
