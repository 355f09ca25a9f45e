/*
 * Rule that becomes valid once a login attempt has finished without success. OnActivate either
 * records an immediate failed try, when a login that is not an auto-login is already running, or
 * starts an auto-login whose callback sets both flags.
 */
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Injection;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;

namespace Game
{
    public class IsNotLoggedInRule : Rule, ILocatorInteractor
    {
        private WeaveLoginService loginService;

        private bool tried = false;
        private bool isLoggedIn = false;

        public override bool Valid
        {
            get
            {
                // False while the attempt is pending, because tried only turns true in the
                // callback or in the early exit of OnActivate.
                return !isLoggedIn && tried;
            }
        }

        public override void OnActivate()
        {
            base.OnActivate();
            // In this branch the rule becomes valid at once, since a running login that is not an
            // auto-login counts as a finished try that did not log in.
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
            loginService = locator.Get<WeaveLoginService>();
        }

        private void OnLoginCallback(bool success, bool wasSilentLogin, Error error, IAuthenticationData authenticationData)
        {
            isLoggedIn = success;
            tried = true;
        }
    }
}
