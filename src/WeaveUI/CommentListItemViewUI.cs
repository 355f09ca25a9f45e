/*
 * Shows one comment: its body, the author's full name, a localized post time and the author's
 * avatar. Awake must run before Initialize, because UpdateText uses the localization library and
 * avatar download service that Awake fetches. Initialize stores the reaction, hooks the username
 * button and fills the view. Aggregate only swaps the data and refills it. A username tap stores
 * the author in the static ProfilePageUI.ProfilePageUser and dispatches GoToProfileEvent, so
 * RegisterCommunicationChannel must have been called before the first tap.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Downloads;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using Sticky.Utils.Injection;
using UnityEngine.UI;

namespace WeaveUI {
    public class CommentListItemViewUI : MonoBehaviour, ICommunicant {
        [SerializeField] private UIElement userElement;
        [SerializeField] private LocalizedText bodyText;
        [SerializeField] private UIElement postTimeElement;

        [SerializeField] private Image userImage;

        private UIElementTextSetting userText {
            get {
                return userElement.Get<UIElementTextSetting>();
            }
        }

        private StickyButton userButton {
            get {
                return userElement.Get<StickyButton>();
            }
        }
        private UIElementTextSetting postTimeText {
            get {
                return postTimeElement.Get<UIElementTextSetting>();
            }
        }

        private ReactionData reactionData;

        protected LocalizationLibrary localizationLibrary;
        protected AvatarImageDownloadService avatarImageDownloadService;
        private IEventDispatcher communicationChannel;

        protected void Awake() {
            avatarImageDownloadService = GlobalServiceLocator.Instance.Get<AvatarImageDownloadService>();
            localizationLibrary = GlobalServiceLocator.Instance.Get<LocalizationLibrary>();
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
            this.communicationChannel = communicationChannel;
        }

        public void Initialize(ReactionData reactionData) {
            this.reactionData = reactionData;

            // Each call adds another listener, so Initialize is meant to run once per item; later
            // data for the same comment goes through Aggregate, which leaves the listeners alone.
            userButton.onClick.AddListener(OnUsernameClicked);

            UpdateText();
        }

        public void Aggregate(ReactionData reactionData) {
            this.reactionData = reactionData;

            UpdateText();
        }

        private void UpdateText() {
            bodyText.UpdateText(reactionData.Body);
            userText.SetData(reactionData.User.FullName);
            postTimeText.SetData(localizationLibrary.GetLocalizedPostTimeText(reactionData.UpdatedAtUTC));
            avatarImageDownloadService.LoadImage(userImage, reactionData.User.AvatarURL, null);
        }

        private void OnUsernameClicked() {
            // The profile page reads this static field, so it has to be set before the event is
            // dispatched.
            ProfilePageUI.ProfilePageUser = reactionData.User;
            communicationChannel.Invoke<GoToProfileEvent>(new GoToProfileEvent());
        }
    }
}
