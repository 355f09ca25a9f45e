/*
 * Rule that becomes valid once a login attempt has finished and succeeded. OnActivate either
 * records an immediate failed try, when a login that is not an auto-login is already running, or
 * starts an auto-login whose callback sets both flags.
 */
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Injection;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;
using Sticky.Utils.Users;

namespace Game
{
    public class IsLoggedInRule : Rule, ILocatorInteractor
    {
        private ILoginService loginService;

        private bool tried = false;
        private bool isLoggedIn = false;

        public override bool Valid
        {
            get
            {
                // Stays false until either the callback or the early exit in OnActivate sets
                // tried, so the rule cannot pass while the attempt is still pending.
                return isLoggedIn && tried;
            }
        }

        public override void OnActivate()
        {
            base.OnActivate();
            // A login that is already under way and is not an auto-login counts as a finished,
            // failed try, so no second attempt is started.
            if (loginService.IsLoggingIn && !loginService.IsAttemptingAutoLogin)
            {
                tried = true;
                isLoggedIn = false;
                return;
            }

            loginService.AutoLogin(OnLoginCallback);
        }

        public void RegisterLocator(IServiceLocator locator)
        {
            loginService = locator.Get<Sticky.Utils.Weave.WeaveLoginService>();
        }

        private void OnLoginCallback(bool success, bool wasSilentLogin, Error error, IAuthenticationData authenticationData)
        {
            isLoggedIn = success;
            tried = true;
        }
    }
}
