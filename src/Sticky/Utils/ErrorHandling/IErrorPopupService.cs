/*
 * A service that shows popups and returns their LayerActivator. A generic dialog reports its
 * closing with that activator, and an error dialog also reports whether the error was resolved;
 * both callbacks are optional.
 */
using System;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Services;
using Sticky.Utils;

namespace Sticky.Utils.ErrorHandling
{
	public delegate void ErrorPopupClosedHandler(bool errorResolved, LayerActivator layer);

	public interface IErrorPopupService : IService
	{
		LayerActivator ShowDialog (string errorPopupType, Action<LayerActivator> popupClosedCallback = null, string popupTheme = "");

		LayerActivator ShowErrorDialog (string requestError, ErrorPopupClosedHandler popupClosedCallback = null, string popupTheme = "");
	}
}
