/*
 * Builds a new PopupService from the PopupConfigurationLibrary that the given service locator
 * returns.
 */
using Sticky.Utils.Services;

namespace Sticky.Utils.Flow
{
	public class PopupServiceFactory : IServiceFactory<PopupService>
	{
		public PopupService Construct(IServiceLocator serviceLocator)
		{
			return new PopupService(serviceLocator.Get<PopupConfigurationLibrary>());
		}
	}
}
