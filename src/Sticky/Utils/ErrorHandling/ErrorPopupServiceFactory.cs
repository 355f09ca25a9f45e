/*
 * Builds the ErrorPopupService from the locator's PopupService, passing the locator itself and a
 * ConnectionErrorResolutionChecker as its only resolution checker.
 */
using Sticky.Utils.Flow;
using Sticky.Utils.Server;
using Sticky.Utils.Services;

namespace Sticky.Utils.ErrorHandling
{
	public class ErrorPopupServiceFactory : IServiceFactory<ErrorPopupService>
	{
		public ErrorPopupService Construct(IServiceLocator serviceLocator)
		{
			return new ErrorPopupService(serviceLocator.Get<PopupService>(), serviceLocator, new ConnectionErrorResolutionChecker());
		}
	}
}
