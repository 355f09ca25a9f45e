/*
 * Creates the WeaveUserDataSwitcher around the LocalDataManager resolved from the locator, whose
 * active data ID the switcher changes.
 */
using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
    public class WeaveUserDataSwitcherFactory : IServiceFactory<WeaveUserDataSwitcher>
    {
        public WeaveUserDataSwitcher Construct(IServiceLocator serviceLocator)
        {
            return new WeaveUserDataSwitcher(serviceLocator.Get<LocalDataManager>());
        }
    }
}
