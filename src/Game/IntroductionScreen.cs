/*
 * Drives the intro screen's login button. Awake fetches the login service from the global service
 * locator and records in player prefs that the intro was shown. It then wires the button to start
 * a login. When that login succeeds, the configured flow event is raised through the channel set
 * by RegisterCommunicationChannel, so the channel must be registered before a login completes.
 */
using UnityEngine;

using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Injection;
using Sticky.Utils.Weave;
using Sticky.Utils.Services;

namespace Game
{
    public class IntroductionScreen : MonoBehaviour, ICommunicant
    {
        [SerializeField]
        private UIElement loginUIElement;

        /// <summary>
        ///     This event will be invoked when the player is properly authenticated
        /// </summary>
        [TypeDropdown(typeof(FlowEvent))]
        [SerializeField]
        protected SerializedType OnSuccessfulLogin;

        private StickyButton loginButton
        {
            get { return loginUIElement.Get<StickyButton>("button"); }
        }

        private WeaveLoginService weaveLoginService;

        private IEventDispatcher communicationChannel;
        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        protected void Awake()
        {
            weaveLoginService = GlobalServiceLocator.Instance.Get<WeaveLoginService>();
            // The intro is shown once: the next start skips it (SkipIntroRule).
            StickyPlayerPrefs.Set(SkipIntroRule.SKIP_INTRO_KEY, true);

            loginButton.onClick.AddListener(() =>
            {
                weaveLoginService.Login(new Sticky.Utils.Users.LoginCallback((success, wasSilentLogin, error, authenticationData) =>
                {
                    if (success)
                    {
                        // The event instance is created by reflection from the full name of the
                        // type picked in the inspector, so that type must be instantiable; a
                        // failed login raises nothing.
                        this.communicationChannel.Invoke(OnSuccessfulLogin, Reflect.Instantiate(OnSuccessfulLogin.FullName));
                    }
                }));
            });
        }
    }
}
