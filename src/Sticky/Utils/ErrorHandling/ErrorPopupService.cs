using System;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeRuntime;

namespace Sticky.Utils.ErrorHandling
{
	/// <summary>
	/// Shows the popup configured for an error's type, or the try-again-later popup when none is; the
	/// callback gets the popup's layer when it closes.
	/// </summary>
	public class ErrorPopupService : IErrorPopupService
	{
		private readonly PopupService popupService;

		public ErrorPopupService(PopupService popupService)
		{
			this.popupService = popupService;
		}

		public LayerActivator ShowDialog(string errorPopupType, Action<LayerActivator> popupClosedCallback = null, string popupTheme = "")
		{
			return popupService.ShowDialog(errorPopupType, popupClosedCallback, popupTheme);
		}

		public LayerActivator ShowErrorDialog(string requestError, ErrorPopupClosedHandler popupClosedCallback = null, string popupTheme = "")
		{
			return ShowErrorDialog(new Error(requestError, string.Empty), popupClosedCallback, popupTheme);
		}

		/// <summary>
		/// Nothing here resolves an error, so the callback always hears it unresolved.
		/// </summary>
		public LayerActivator ShowErrorDialog(Error error, ErrorPopupClosedHandler popupClosedCallback = null, string popupTheme = "")
		{
			string popupType = popupService.GetConfiguration(error.ErrorType, popupTheme) != null ? error.ErrorType : Popups.TRY_AGAIN_LATER;
			Action<LayerActivator> closed = null;
			if (popupClosedCallback != null)
			{
				closed = layer => popupClosedCallback(false, layer);
			}
			return popupService.ShowDialog(popupType, closed, popupTheme);
		}
	}
}
