/*
 * Turns a click on a plain Button, or on a StickyButton inside a UIElement, into a GoToTab3Event
 * after setting the profile page's user to the cached current user. Nothing is sent until
 * RegisterCommunicationChannel has supplied a dispatcher, so clicks before that are ignored.
 */
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using Sticky.Utils.Users;
using UnityEngine;
using UnityEngine.UI;

namespace WeaveUI {
    /// <summary>
    /// This class is the holds a called for when someone presses a button to goto the profile page
    /// </summary>
    public class ProfileButtonEventSender : MonoBehaviour, ICommunicant {
        [SerializeField] private string buttonID = string.Empty;
        [SerializeField] private UIElement buttonElement = null;
        [SerializeField] private Button button = null;

        private IEventDispatcher communicationChannel;

        private void Awake() {
            if (button != null)
                button.onClick.AddListener(() => { OnButtonClickedEvent(); });
            // Uses the StickyButton named by buttonID if one is given, otherwise the element's
            // default one. A Button and an element can both be wired, so one object may listen to
            // two buttons.
            if (buttonElement != null && !string.IsNullOrEmpty(buttonID))
                buttonElement.Get<StickyButton>(buttonID).SubscribeToSubmit(OnButtonClickedEvent);
            else if (buttonElement != null)
                buttonElement.Get<StickyButton>().SubscribeToSubmit(OnButtonClickedEvent);
        }

        public void RegisterCommunicationChannel (IEventDispatcher communicationChannel) {
            this.communicationChannel = communicationChannel;
        }

        protected virtual void OnButtonClickedEvent() {
            InvokeEvent();
        }

        protected void InvokeEvent() {
            if(communicationChannel == null) {
                return;
            }
            // The setter pushes onto ProfilePageUI's history, so each click adds an entry that the
            // profile back button later pops.
            ProfilePageUI.ProfilePageUser = GlobalServiceLocator.Instance.Get<WeaveUserService>().GetCachedCurrentUser();
            communicationChannel.Invoke(new GoToTab3Event());
        }
    }
}
