/*
 * Shows the current user's cached first name and checks the new-name input on every change. It
 * hands SaveUserProfileChanges either the typed name or the unchanged cached name, and toggles the
 * error element to match.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace WeaveUI {
    /// <summary>
    /// The view of the edit username page, 
    /// It will check that the username is OK and display an error window if not
    /// </summary>
    [RequireComponent(typeof(SaveUserProfileChanges))]
    public class EditUsername : MonoBehaviour {
        [SerializeField] private UIElement currentUsernameUIElement = null;
        [SerializeField] private UIElement newUsernameUIElement = null;
        [SerializeField] private GameObject errorElement = null;

        private SaveUserProfileChanges saveUserProfileChanges;
        private WeaveUserService weaveUserService;

        private UIElementTextSetting currentUsenameTextSetting { get { return currentUsernameUIElement.Get<UIElementTextSetting>("text"); } }
        private InputField newUsenameInputField { get { return (newUsernameUIElement.Get<Sticky.Utils.UIElements.UIElementInputSetting>("input")).GetInputField(); } }

        protected void Awake() {
            weaveUserService = GlobalServiceLocator.Instance.Get<WeaveUserService>();
            // The cached FirstName is both what is shown here and the fallback name saved when the
            // input is empty or invalid.
            currentUsenameTextSetting.SetData(weaveUserService.GetCachedCurrentUser().FirstName);
            saveUserProfileChanges = GetComponent<SaveUserProfileChanges>();
            errorElement.SetActive(false);

            // The lambda ignores the text it receives and reads the field again through the
            // property.
            newUsenameInputField.onValueChanged.AddListener((inputText) => {
                OnUsernameValueChangeddHandler(newUsenameInputField); 
            } );
        }

        /// <summary>
        /// Handles three cases. Empty input keeps the cached name with no error. Valid input
        /// becomes the pending name. Invalid input puts the cached name back and shows the error,
        /// so an invalid name is never left pending.
        /// </summary>
        private void OnUsernameValueChangeddHandler(InputField newUsenameInputField) {
            if(string.IsNullOrEmpty(newUsenameInputField.text)) {
                saveUserProfileChanges.SetUsername(weaveUserService.GetCachedCurrentUser().FirstName);
                errorElement.SetActive(false);
            } else if (WeaveInputValidation.IsValidUsername(newUsenameInputField.text)) {
                saveUserProfileChanges.SetUsername(newUsenameInputField.text);
                errorElement.SetActive(false);
            } else {
                saveUserProfileChanges.SetUsername(weaveUserService.GetCachedCurrentUser().FirstName);
                errorElement.SetActive(true);
            }
        }
    }
}
