/*
 * Shows a login button while the user is not logged in and runs a login through the login service.
 * Awake and Update hide the button once logged in, show it again after logout, and make it
 * non-interactive while a login or logout is running. A click, if no login popup is up, optionally
 * adds a pause time modifier, pushes the popup layer through the registered activator and starts
 * Login. The callback deactivates the popup; on failure it shows an error dialog, where a resolved
 * outcome retries the click and any other outcome removes the pause.
 */
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Injection;
using Sticky.Utils.NodeCore;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;
using UnityEngine;


namespace Game
{
    public class WeaveLoginButton : MonoBehaviour, IActivatorInteractor
    {
        [SerializeField] private UIElement weaveLoginButton;
        [SerializeField] private bool pauseDuringLogin = true;

        [SerializeField] private StateMachineData popupLayer;
        private ErrorPopupService errorPopupService;
        private WeaveLoginService weaveLoginService;

        private TimeManagerService timeManagerService;

        /// <summary>
        /// Set through RegisterActivator; the click handler pushes the popup through it, so
        /// registration has to happen before the first click.
        /// </summary>
        protected LayerActivator activator;

        /// <summary>
        /// Non-null while the login popup is up; the click guard uses it to block a second login.
        /// </summary>
        private LayerActivator layer;

        protected void Awake()
        {
            timeManagerService = GlobalServiceLocator.Instance.Get<TimeManagerService>();
            errorPopupService = GlobalServiceLocator.Instance.Get<ErrorPopupService>();
            weaveLoginService = GlobalServiceLocator.Instance.Get<WeaveLoginService>();
            if (weaveLoginService.IsLoggedIn)
            {
                weaveLoginButton.gameObject.SetActive(false);
            }
            weaveLoginButton.Get<StickyButton>().onClick.AddListener(OnWeaveLoginButtonClickedEvent);
        }


        protected void Update()
        {
            // Activation changes only when it differs from the login state, while interactivity is
            // refreshed every frame.
            if (weaveLoginButton.gameObject.activeSelf && weaveLoginService.IsLoggedIn)
            {
                weaveLoginButton.gameObject.SetActive(false);
            }
            else if (!weaveLoginButton.gameObject.activeSelf && !weaveLoginService.IsLoggedIn)
            {
                weaveLoginButton.gameObject.SetActive(true);
            }
            weaveLoginButton.Get<StickyButton>().interactable = !weaveLoginService.IsLoggingIn && !weaveLoginService.IsLoggingOut;
        }

        public void RegisterActivator(LayerActivator activator)
        {
            this.activator = activator;
        }

        private void OnWeaveLoginButtonClickedEvent()
        {
            if (layer == null && !weaveLoginService.IsLoggingIn && !weaveLoginService.IsLoggingOut)
            {
                if (pauseDuringLogin)
                {
                    // Removing first keeps a single modifier: a retry after a failed login comes
                    // back here while the earlier pause is still active.
                    timeManagerService.RemoveTimeModifier(this);
                    timeManagerService.AddPauseTimeModifier(this);
                }
                layer = activator.PushStateMachine(popupLayer, true, true, true);
                Resources.UnloadUnusedAssets();
                weaveLoginService.Login(OnWeaveLogin);
            }
        }

        private void OnWeaveLogin(bool success, bool wasSilentLogin, Error error, IAuthenticationData authenticationData)
        {
            // Clearing layer reopens the click guard. On failure the pause stays while the error
            // dialog is open; it is lifted on a later success or when the dialog closes
            // unresolved.
            layer.Deactivate();
            layer = null;
            if (!success)
            {
                errorPopupService.ShowErrorDialog(error, (errorResolved, activator1) =>
                                                             {
                                                                 if (errorResolved)
                                                                 {
                                                                     OnWeaveLoginButtonClickedEvent();
                                                                 }
                                                                 else
                                                                 {
                                                                     LoginAttemptClosed();
                                                                 }
                                                             }, "ANY");
            }
            else if (pauseDuringLogin)
            {
                timeManagerService.RemoveTimeModifier(this);
            }
        }

        private void LoginAttemptClosed()
        {
            if (pauseDuringLogin)
            {
                timeManagerService.RemoveTimeModifier(this);
            }
        }
    }
}
