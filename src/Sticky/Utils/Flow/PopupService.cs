using System;
using System.Linq;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Flow
{
	/// <summary>
	/// Shows a popup by pushing the flow layer its configuration names on top of the scene's layers; the
	/// callback gets the popup's layer when it closes.
	/// </summary>
	public class PopupService : IService
	{
		private readonly IPopupConfigurationLibrary library;

		public PopupService(IPopupConfigurationLibrary library)
		{
			this.library = library;
		}

		/// <summary>
		/// The configuration of this identifier in this theme, else in any theme; null when there is none.
		/// </summary>
		public IPopupConfiguration GetConfiguration(string popupType, string popupTheme)
		{
			IPopupConfiguration[] matching = library.Configuration.Where(c => c.Identifiers.Contains(popupType)).ToArray();
			return matching.FirstOrDefault(c => c.ThemeID == popupTheme) ?? matching.FirstOrDefault();
		}

		public LayerActivator ShowDialog(string popupType, Action<LayerActivator> popupClosedCallback = null, string popupTheme = "", bool disableInteractionBelow = true, bool keepBelowShown = true)
		{
			IPopupConfiguration configuration = GetConfiguration(popupType, popupTheme);
			if (configuration == null)
			{
				Logger.LogError("[UI]", this, "No popup configured for " + popupType, null);
				return null;
			}
			LayerActivator layer = UnityEngine.Object.FindObjectOfType<FlowLayerStack>().Activator.TopLayer
				.PushStateMachine(configuration.FlowLayer, disableInteractionBelow, keepBelowShown, true);
			if (popupClosedCallback != null)
			{
				layer.OnLayerDeactivated += (closedLayer, isChildLayer) =>
				{
					if (!isChildLayer)
					{
						popupClosedCallback(closedLayer);
					}
				};
			}
			return layer;
		}
	}
}
