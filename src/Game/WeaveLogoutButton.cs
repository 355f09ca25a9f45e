/*
 * Shows the logout button only while the login service reports a logged-in user, in Awake and
 * again on every Update, and makes it non-interactive during a login or logout. A click calls
 * Logout, and the button hides on the first frame after IsLoggedIn turns false.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
    public class WeaveLogoutButton : MonoBehaviour
    {
        [SerializeField] private UIElement weaveLogoutButton;

		private WeaveLoginService weaveLoginService;

        protected void Awake()
        {
            weaveLoginService = GlobalServiceLocator.Instance.Get<WeaveLoginService>();
            weaveLogoutButton.gameObject.SetActive(weaveLoginService.IsLoggedIn);
            weaveLogoutButton.Get<StickyButton>().onClick.AddListener(OnWeaveLogoutButtonClickedEvent);
        }

        protected void Update()
        {
            weaveLogoutButton.gameObject.SetActive(weaveLoginService.IsLoggedIn);
            weaveLogoutButton.Get<StickyButton>().interactable = !weaveLoginService.IsLoggingIn && !weaveLoginService.IsLoggingOut;
        }

        private void OnWeaveLogoutButtonClickedEvent()
        {
            weaveLoginService.Logout(OnWeaveLogout);
        }

        /// <summary>
        /// The result and error are not acted on here; the button state follows the service through
        /// Update.
        /// </summary>
        private void OnWeaveLogout(bool success, Sticky.Utils.ErrorHandling.Error error)
        {

        }
    }
}
