using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using Sticky.Utils.Injection;
using Sticky.Utils.Score;
using Logger = Sticky.Utils.Logger;
using Sticky.Utils;

namespace Game
{
    // Service class that manages the current view displayed by CurrentTournamentView
    // Useful for decoupling controls that switch between active, completed, and upcoming views
    public class CurrentTournamentOverviewView : IService
    {
        public enum View
        {
            ACTIVE,
            COMPLETED,
            UPCOMING
        }

        public delegate void ViewSwitchedHandler(View nextView); 
        /// <summary>
        /// The empty default handler lets the event be raised with no null check.
        /// </summary>
        public event ViewSwitchedHandler ViewSwitchedEvent = (View view) => {; };

        public View CurrentView { get { return currentView; } }

        private View currentView;

        /// <summary>
        /// The event fires only on a real change; selecting the current view again does nothing.
        /// </summary>
        public void SwitchView(View nextView)
        {
            if (nextView != currentView)
            {
                currentView = nextView;
                ViewSwitchedEvent(nextView);
            }
        }
    }
}
