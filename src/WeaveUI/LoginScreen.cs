/*
 * Implements the account-and-password login screen, plus a helper that shows a loading dialog and
 * error popups through the error popup service; a factory resolved from the global service locator
 * builds that helper. LoginScreen copies each field's text into loginIdentifier and password as
 * the user types. Every frame it decides whether the login button may be pressed, and a click
 * sends the credentials to the Weave login service while a loader is shown. On completion it
 * either raises one of two flow events, depending on whether the user has an avatar URL, shows an
 * inline message for rejected credentials, or opens an error dialog whose resolution retries the
 * login. A username parameter in the URL that opened the app prefills the account field at start
 * and again on resume.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.UIElements;
using Sticky.Utils.Weave;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;

namespace WeaveUI
{
    /// <summary>
    /// Service that holds the error popup service, so screens can get feedback helpers without
    /// resolving it themselves; each Construct call returns a new helper bound to the given popup
    /// theme, or "ANY" when none is passed.
    /// </summary>
    public class WeaveRequestFeedbackHelperFactory : IService
    {

        Sticky.Utils.ErrorHandling.ErrorPopupService errorPopupService;

        public WeaveRequestFeedbackHelperFactory(Sticky.Utils.ErrorHandling.ErrorPopupService errorPopupService)
        {
            this.errorPopupService = errorPopupService;
        }

        public WeaveRequestFeedbackHelper Construct(string popupTheme = "ANY")
        {
            return new WeaveRequestFeedbackHelper(errorPopupService, popupTheme);
        }
    }

    /// <summary>
    /// Factory the service locator uses to build WeaveRequestFeedbackHelperFactory, resolving its
    /// ErrorPopupService dependency from that same locator.
    /// </summary>
    public class WeaveRequestFeedbackHelperFactoryFactory : IServiceFactory<WeaveRequestFeedbackHelperFactory>
    {
        public WeaveRequestFeedbackHelperFactory Construct(IServiceLocator serviceLocator)
        {
            return new WeaveRequestFeedbackHelperFactory(serviceLocator.Get<Sticky.Utils.ErrorHandling.ErrorPopupService>());
        }
    }

    public class WeaveRequestFeedbackHelper
    {

        Sticky.Utils.ErrorHandling.ErrorPopupService errorPopupService;
        /// <summary>
        /// Layer of the loading dialog currently shown, or null once that dialog's close callback
        /// has run.
        /// </summary>
        Sticky.Utils.NodeRuntime.LayerActivator loaderLayer;

        string popupTheme;

        public WeaveRequestFeedbackHelper(Sticky.Utils.ErrorHandling.ErrorPopupService errorPopupService, string popupTheme = "ANY")
        {
            this.errorPopupService = errorPopupService;
            this.popupTheme = popupTheme;
        }

        public void ShowLoader()
        {
            // The close callback clears loaderLayer only when it still refers to the closing
            // layer, so if ShowLoader was called again, the reference to the newer loader is kept.
            loaderLayer = errorPopupService.ShowDialog("LOADING", (layer) =>
            {
                if (this.loaderLayer == layer)
                    this.loaderLayer = null;
            }, popupTheme);
        }

        public void HideLoader()
        {
            // Without a shown loader there is nothing to deactivate; the field itself is cleared
            // by the close callback passed in ShowLoader, not here.
            if (loaderLayer != null)
            {
                loaderLayer.Deactivate();
            }
        }

        public void ShowErrorDialog(Sticky.Utils.ErrorHandling.Error error, Sticky.Utils.ErrorHandling.ErrorPopupClosedHandler callback)
        {
            errorPopupService.ShowErrorDialog(error, callback, popupTheme);
        }
    }

    public class LoginScreen : MonoBehaviour, ICommunicant {

        [SerializeField] UIElement accountIDUIElement;
        InputField accountIDInputField { get { return accountIDUIElement.Get<UIElementInputSetting>("input").GetInputField(); } }

        [SerializeField] UIElement passwordUIElement;
        InputField passwordInputField { get { return passwordUIElement.Get<UIElementInputSetting>("input").GetInputField(); } }

        [SerializeField]
        GameObject passwordDotsObject;

        [SerializeField]
        LocalizedText errorText;

        [SerializeField]
        GameObject noValidLoginIdObject;

        [SerializeField]
        GameObject noValidPasswordObject;

        [SerializeField]
        UIElement rememberCredentialsElement;

        StickyToggle rememberCredentialsToggle { get { return rememberCredentialsElement.Get<StickyToggle>(); } }

        /// <summary>
        ///     This event will be invoked when the player is properly authenticated and has its avatar defined
        /// </summary>
        [TypeDropdown(typeof(FlowEvent))]
        [SerializeField]
        protected SerializedType onSuccessfulLoginWithAvatarEvent;

        /// <summary>
        ///     This event will be invoked when the player is properly authenticated and its avatar hasn't been defined
        /// </summary>
        [TypeDropdown(typeof(FlowEvent))]
        [SerializeField]
        protected SerializedType onSuccessfulLoginWithoutAvatarEvent;

        [Header("Localization")]
        [SerializeField]
        protected SerializedString oopsSomethingWentWrongStringItem;
        [SerializeField]
        protected SerializedString noInternetConnectionStringItem;
        [SerializeField]
        protected SerializedString inputInvalidStringItem;

        [SerializeField]
        UIElement loginUIElement;

        StickyButton loginButton { get { return loginUIElement.Get<StickyButton>("button"); } }

        [SerializeField]
        UIElement backUIElement;

        StickyButton backButton { get { return backUIElement.Get<StickyButton>(); } }

        IEventDispatcher communicationChannel;

        private string loginIdentifier = string.Empty;
        private string password = string.Empty;

        /// <summary>
        /// Defaults to true; Awake copies it onto the toggle before the toggle's listener is bound,
        /// and the listener keeps it in sync afterwards.
        /// </summary>
        private bool rememberCredentials = true;

        /// <summary>
        /// Set by AttemptLogin and cleared in OnLoginCompleted; while it is true,
        /// UpdateLoginButtonInteractivity keeps the login button disabled every frame.
        /// </summary>
        private bool loginInProgress = false;

        Sticky.Utils.Weave.WeaveLoginService weaveLoginService;

        WeaveRequestFeedbackHelper weaveRequestFeedbackHelper;

        protected void OnEnable()
        {
            BottomBarUI.CurrentTab = 0;

            loginButton.EnableInteraction();
            loginButton.DisableInteraction();
        }

        protected void Awake()
        {
            // The helper uses the "WEAVE_SOCIAL" popup theme for its loader and error dialogs.
            weaveRequestFeedbackHelper = GlobalServiceLocator.Instance.Get<WeaveRequestFeedbackHelperFactory>().Construct("WEAVE_SOCIAL");
            weaveLoginService = GlobalServiceLocator.Instance.Get<WeaveLoginService>();
            rememberCredentialsToggle.isOn = rememberCredentials;

            // Runs before BindUIEvents, so the text change made here does not reach the
            // value-changed handler; for that reason SetPrefilledAcountFromURL also writes
            // loginIdentifier itself.
            SetPrefilledAcountFromURL();
            BindUIEvents();

            eventSystem = EventSystem.current;

            // The back button is visible when the fullWeaveEnabled rule is false or
            // canExitWeaveSocialFlow is true; both rules default to false, so the button is
            // visible when neither rule is set.
            backButton.gameObject.SetActive(!GlobalServiceLocator.Instance.Get<Sticky.Utils.Weave.RuleService>().GetBoolRule("fullWeaveEnabled", false).Value || GlobalServiceLocator.Instance.Get<Sticky.Utils.Weave.RuleService>().GetBoolRule("canExitWeaveSocialFlow", false).Value);
            backButton.onClick.AddListener(OnBackButtonClickedEvent);
        }

        EventSystem eventSystem;

        protected void Update()
        {
            UpdateLoginButtonInteractivity();
            CheckTabPressed();
        }

        private void OnBackButtonClickedEvent()
        {
            communicationChannel.Invoke(new BackEvent());
        }

        protected void OnApplicationPause(bool pauseStatus)
        {
            // When the app returns from pause, the launch URL is read again, so a username in it
            // refills the account field.
            if (pauseStatus == false)
            {
                SetPrefilledAcountFromURL();
            }
        }

        private void SetPrefilledAcountFromURL()
        {
            var account = GetPrefilledAccountFromURL(GlobalServiceLocator.Instance.Get<StartURLService>().URLUsedToOpenApp);

            if (!String.IsNullOrEmpty(account))
            {
                this.accountIDInputField.text = account;
                loginIdentifier = account;
            }
        }

        private string GetPrefilledAccountFromURL(string URLUsedToOpenApp)
        {
            string account = URLUsedToOpenApp;

            int index = URLUsedToOpenApp.IndexOf("username=");
            if (index != -1)
            {
                account = URLUsedToOpenApp.Substring(index + "username=".Length);
                //check for & for cases where we have more params in URL, we're looking for user only

                int ampersandCharacterIndex = account.IndexOf("&");
                if (ampersandCharacterIndex != -1)
                {
                    account = account.Remove(ampersandCharacterIndex, account.Length - ampersandCharacterIndex);
                }
            }
            else
            {
                account = "";
            }
            return account;
        }

        private void CheckTabPressed()
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                if (eventSystem.currentSelectedGameObject != null)
                {
                    // Tab moves focus to the selectable that UI navigation places below the
                    // currently selected object; nothing happens if nothing is selected or nothing
                    // lies below.
                    Selectable nextSelectable = eventSystem.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
                    if (nextSelectable != null)
                    {
                        InputField inputfield = nextSelectable.GetComponent<InputField>();
                        if (inputfield != null)
                        {
                            // An input field first gets a simulated pointer click, which activates
                            // it for text entry, and is then made the selected object.
                            inputfield.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(eventSystem));
                        }
                        eventSystem.SetSelectedGameObject(nextSelectable.gameObject, new UnityEngine.EventSystems.BaseEventData(eventSystem));
                    }
                }
            }
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        private void BindUIEvents()
        {
            accountIDInputField.onValueChanged.AddListener((a) => OnValueChangedAccountIDHandler(accountIDInputField));
            passwordInputField.onValueChanged.AddListener((a) => OnValueChangedPasswordHandler(passwordInputField));

            loginButton.onClick.AddListener(() => AttemptLogin());

            rememberCredentialsToggle.onValueChanged.AddListener(value => rememberCredentials = value);
        }

        private void AttemptLogin()
        {
            // Disabling the button at once and flagging the request stops a second click from
            // sending another request before the callback arrives.
            loginButton.interactable = false;
            loginInProgress = true;

            weaveRequestFeedbackHelper.ShowLoader();

            weaveLoginService.PerformWeaveLoginRequest(loginIdentifier, password, rememberCredentials, OnLoginCompleted);
        }

        string lastLoginId = string.Empty;
        string lastPassword = string.Empty;
        /// <summary>
        /// The button is disabled while a request is pending, or while both fields still equal the
        /// last rejected pair. Both tracked pairs start empty, so empty fields keep the button
        /// disabled and the hints are not updated. Otherwise each hint shows only for a non-empty
        /// invalid value, and the button is enabled only when both values pass
        /// WeaveInputValidation. For example, after "bob"/"x" is rejected, changing the password to
        /// "xy" lets the checks run again.
        /// </summary>
        private void UpdateLoginButtonInteractivity()
        {
            if (loginInProgress || (lastLoginId == loginIdentifier && password == lastPassword))
            {
                loginButton.interactable = false;
                return;
            }

            noValidLoginIdObject.SetActive((loginIdentifier.Length > 0) && !WeaveInputValidation.IsValidLoginId(loginIdentifier));
            noValidPasswordObject.SetActive((password.Length > 0) && !WeaveInputValidation.IsValidPassword(password));
            if (WeaveInputValidation.IsValidLoginId(loginIdentifier) && WeaveInputValidation.IsValidPassword(password))
            {
                loginButton.interactable = true;
            }
            else
            {
                loginButton.interactable = false;
            }
        }

        private void OnValueChangedAccountIDHandler(InputField input)
        {
            loginIdentifier = input.text;
        }

        private void OnValueChangedPasswordHandler(InputField input)
        {
            password = input.text;

            // The dots placeholder, when one is assigned, is visible only while the password field
            // is empty.
            if (passwordDotsObject != null)
            {
                if (input.text.Length > 0)
                {
                    passwordDotsObject.SetActive(false);
                }
                else
                {
                    passwordDotsObject.SetActive(true);
                }
            }
        }

        private void OnLoginCompleted(bool success, bool wasSilentLogin, Sticky.Utils.ErrorHandling.RequestError error, Sticky.Utils.Users.IAuthenticationData authenticationData)
        {
            // Clearing the flag and hiding the loader first lets UpdateLoginButtonInteractivity
            // evaluate the button again on the next frame, whatever the outcome.
            loginInProgress = false;
            weaveRequestFeedbackHelper.HideLoader();

            if (success)
            {
                // A user whose avatar URL is null or empty gets the without-avatar event. Both
                // events are instantiated by reflection from the type name chosen in the
                // inspector.
                if (String.IsNullOrEmpty(authenticationData.User.AvatarURL))
                {
                    communicationChannel.Invoke(onSuccessfulLoginWithoutAvatarEvent, Reflect.Instantiate(onSuccessfulLoginWithoutAvatarEvent.FullName));
                }
                else
                {
                    communicationChannel.Invoke(onSuccessfulLoginWithAvatarEvent, Reflect.Instantiate(onSuccessfulLoginWithAvatarEvent.FullName));
                }
            }
            else if (error.ErrorType == "AUTHENTICATION_FAILED" || error.ErrorType == "INVALID_INPUT")
            {
                // Remembering the rejected pair keeps the login button disabled until the user
                // edits one of the fields, so the same credentials are not sent again.
                lastLoginId = loginIdentifier;
                lastPassword = password;

                this.errorText.UpdateText(inputInvalidStringItem);
            }
            else
            {
                // Other errors go to a popup. If the popup reports the error as resolved, the
                // login is retried with the current field values; otherwise an inline message is
                // chosen by error type, either no internet connection or a generic failure.
                weaveRequestFeedbackHelper.ShowErrorDialog(error, delegate (bool errorResolved, Sticky.Utils.NodeRuntime.LayerActivator layer)
                {
                    if (errorResolved)
                    {
                        AttemptLogin();
                    }
                    else if (error.ErrorType == "NO_INTERNET_CONNECTION")
                    {
                        this.errorText.UpdateText(noInternetConnectionStringItem);
                    }
                    else
                    {
                        this.errorText.UpdateText(oopsSomethingWentWrongStringItem);
                    }
                });
            }
        }
    }
}
