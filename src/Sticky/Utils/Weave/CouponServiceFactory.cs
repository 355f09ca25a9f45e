/*
 * Builds a CouponService for a service locator, taking both its request service and its error
 * resolver from that same locator.
 */
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
    public class CouponServiceFactory : IServiceFactory<CouponService>
    {
        public CouponServiceFactory()
        {
        }

        public CouponService Construct(IServiceLocator serviceLocator)
        {
            return new CouponService(serviceLocator.Get<WeaveRequestService>(), 
                                     serviceLocator.Get<WeaveRequestErrorResolver>());
        }
    }
}
