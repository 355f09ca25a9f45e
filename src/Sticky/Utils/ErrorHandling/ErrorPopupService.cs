using System;
using System.Linq;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Server;
using Sticky.Utils.Services;

namespace Sticky.Utils.ErrorHandling
{
	/// <summary>
	/// Shows the popup configured for an error's type, or the try-again-later popup when none is; the
	/// callback gets the popup's layer when it closes, and whether the error is resolved by then, as its
	/// resolution checkers judge it. The close of the dialog over a request's error is the player trying
	/// again, so the server is pinged first.
	/// </summary>
	public class ErrorPopupService : IErrorPopupService
	{
		private readonly PopupService popupService;
		private readonly IServiceLocator serviceLocator;
		private readonly IPopupErrorResolutionChecker[] resolutionCheckers;

		public ErrorPopupService(PopupService popupService, IServiceLocator serviceLocator, params IPopupErrorResolutionChecker[] resolutionCheckers)
		{
			this.popupService = popupService;
			this.serviceLocator = serviceLocator;
			this.resolutionCheckers = resolutionCheckers;
		}

		public LayerActivator ShowDialog(string errorPopupType, Action<LayerActivator> popupClosedCallback = null, string popupTheme = "")
		{
			return popupService.ShowDialog(errorPopupType, popupClosedCallback, popupTheme);
		}

		public LayerActivator ShowErrorDialog(string requestError, ErrorPopupClosedHandler popupClosedCallback = null, string popupTheme = "")
		{
			return ShowErrorDialog(new Error(requestError, string.Empty), popupClosedCallback, popupTheme);
		}

		public LayerActivator ShowErrorDialog(Error error, ErrorPopupClosedHandler popupClosedCallback = null, string popupTheme = "")
		{
			string popupType = popupService.GetConfiguration(error.ErrorType, popupTheme) != null ? error.ErrorType : Popups.TRY_AGAIN_LATER;
			Action<LayerActivator> closed = null;
			if (popupClosedCallback != null)
			{
				closed = layer =>
				{
					if (!(error is RequestError))
					{
						popupClosedCallback(IsResolved(error), layer);
						return;
					}
					IPingServer pingServer = serviceLocator.Get<IPingServer>();
					PingCompletedHandler pinged = null;
					pinged = (instance, success, serverTime) =>
					{
						pingServer.PingCompletedEvent -= pinged;
						popupClosedCallback(IsResolved(error), layer);
					};
					pingServer.PingCompletedEvent += pinged;
					pingServer.Ping();
				};
			}
			return popupService.ShowDialog(popupType, closed, popupTheme);
		}

		private bool IsResolved(Error error)
		{
			return resolutionCheckers.Any(checker => checker.EvaluateErrorResolved(error, serviceLocator));
		}
	}
}
