/*
 * Greets a user after their profile is saved. Awake shows the cached user's first name, finds the
 * SaveUserProfileChanges on the same GameObject and subscribes to its success event. After a
 * successful save, the avatar URL used for that save is loaded into the big avatar image and
 * NextEvent is dispatched. RegisterCommunicationChannel must therefore be called before the save
 * completes.
 */
using UnityEngine;
using Sticky.Utils.Services;
using Sticky.Utils.Injection;
using Sticky.Utils;
using Sticky.Utils.Downloads;
using Sticky.Utils.Weave;
using UnityEngine.UI;

namespace WeaveUI {
    [RequireComponent(typeof(SaveUserProfileChanges))]
    public class WelcomeScreen : MonoBehaviour, ICommunicant {
        [SerializeField] private GameObject bigAvatarDisplay;
        [SerializeField] private UIElement smallUsernameUIElement;
        private UIElementTextSetting smallUsernameTextSetting {
            get {
                return smallUsernameUIElement.Get<UIElementTextSetting>();
            }
        }

        private SaveUserProfileChanges saveUserProfileChanges;

        private IEventDispatcher communicationChannel;
        private AvatarImageDownloadService avatarImageDownloadService;

        protected void Awake() {
            smallUsernameTextSetting.SetData(GlobalServiceLocator.Instance.Get<WeaveUserService>().GetCachedCurrentUser().FirstName);

            saveUserProfileChanges = GetComponent<SaveUserProfileChanges>();
            avatarImageDownloadService = GlobalServiceLocator.Instance.Get<AvatarImageDownloadService>();

            saveUserProfileChanges.profileOnWeaveSuccessfullyUpdatedEvent += WelcomeUser;
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
            this.communicationChannel = communicationChannel;
        }

        private void WelcomeUser() {
            // Uses the URL that SaveUserProfileChanges just saved rather than reading the cached
            // user again.
            avatarImageDownloadService.LoadImage(bigAvatarDisplay.GetComponent<Image>(), saveUserProfileChanges.URL, null);
            communicationChannel.Invoke<NextEvent>(new NextEvent());
        }
    }
}
