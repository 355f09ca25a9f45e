using System;
using System.Collections.Generic;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Shows the game's popups through the PopupService and keeps the ones it showed, so the last
    /// one or all of them can be closed; pausing the game is the pause popup, with time stopped
    /// until it closes.
    /// </summary>
    public class GamePopupService : IService
    {
        private readonly PopupService popupService;
        private readonly List<LayerActivator> shownPopups = new List<LayerActivator>();

        public GamePopupService(PopupService popupService)
        {
            this.popupService = popupService;
        }

        public LayerActivator ShowPopup(string popupType, Action<LayerActivator> popupClosedCallback = null, bool disableInteractionBelow = true, bool keepBelowShown = true)
        {
            LayerActivator popup = popupService.ShowDialog(popupType, popupClosedCallback, string.Empty, disableInteractionBelow, keepBelowShown);
            if (popup != null)
            {
                shownPopups.Add(popup);
                popup.OnLayerDeactivated += (closedLayer, isChildLayer) => shownPopups.Remove(closedLayer);
            }
            return popup;
        }

        public void ClosePopup()
        {
            if (shownPopups.Count > 0)
            {
                LayerActivator popup = shownPopups[shownPopups.Count - 1];
                shownPopups.Remove(popup);
                popup.Deactivate();
            }
        }

        public void ClosePopups()
        {
            for (int i = shownPopups.Count - 1; i >= 0; i--)
            {
                ClosePopup();
            }
        }

        public void PauseGame()
        {
            Time.timeScale = 0f;
            if (ShowPopup(Popups.PAUSE_POPUP, delegate (LayerActivator popup) { Time.timeScale = 1f; }) == null)
            {
                Time.timeScale = 1f;
            }
        }
    }
}
