/*
 * Shows one social-feed post and turns the user's clicks into feed-service requests or navigation
 * events. Awake hides the view and looks up its services. The host then calls
 * RegisterCommunicationChannel, followed by Initialize, which fills the texts, binds listeners and
 * picks an image downloader by the post's action. Aggregate and every like or unlike response
 * replace postData and call UpdateText again. Navigation works by setting a static on the target
 * screen, SingleFeedItemViewUI.CurrentPost or ProfilePageUI.ProfilePageUser, and then invoking an
 * event on the registered channel.
 */
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Downloads;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace WeaveUI {
    /// <summary>
    /// This view is used in the social feed. Don't forget to extend from this if needed. Don't use this
    /// unless the widget is used in the social feed as it depends on the feed hosting implementing the 
    /// <see cref="ICommunicant" /> interface!
    /// </summary>
    public class PostListItemView : MonoBehaviour, ICommunicant {
		/// <summary>
		/// One element provides both the author-name text and the button that opens that author's
		/// profile.
		/// </summary>
		[SerializeField] private UIElement userElement;
		private UIElementTextSetting userText { get { return userElement.Get<UIElementTextSetting>(); } }
		private StickyButton userButton { get { return userElement.Get<StickyButton>(); } }

		[SerializeField] private LocalizedText titleText;
		[SerializeField] private LocalizedText descriptionText;
		
		[SerializeField] private UIElement postTimeElement;
		private UIElementTextSetting postTimeText { get { return postTimeElement.Get<UIElementTextSetting>(); } }

		/// <summary>
		/// Its isOn mirrors postData.LikedByYou; a change the user makes sends a like or an unlike
		/// request.
		/// </summary>
		[SerializeField] private StickyToggle likeToggle;
		[SerializeField] private LocalizedText likesAmountText;
		/// <summary>
		/// Its isOn mirrors postData.CommentedByYou, and a change made by the user opens this post
		/// in the single-item view.
		/// </summary>
		[SerializeField] private StickyToggle commentToggle;
		[SerializeField] private LocalizedText commentAmountText;

		[SerializeField] private Image profileImage;
		[SerializeField] private Image pictureImage;

		/// <summary>
		/// Stays at alpha 0 from Awake until the first Update makes it visible.
		/// </summary>
		[SerializeField] private CanvasGroup canvasGroup;

		[SerializeField] private LinkButtonStyleSettings titleLinkButtonStyleSettings;
		[SerializeField] private LinkButtonStyleSettings descriptionLinkButtonStyleSettings;

		/// <summary>
		/// The single source for every displayed text and toggle; it is replaced by Initialize, by
		/// Aggregate and by successful like or unlike responses.
		/// </summary>
		protected PostData postData;
        /// <summary>
        /// Null until RegisterCommunicationChannel is called, yet every navigation handler invokes
        /// events on it.
        /// </summary>
        protected IEventDispatcher communicationChannel;
        
        protected BannerImageDownloadService bannerImageDownloadService;
        protected AvatarImageDownloadService avatarImageDownloadService;
        protected RewardImageDownloadService rewardImageDownloadService;
        
        protected FeedService feedService;
        protected LocalizationLibrary localizationLibrary;

        protected WeaveSocialPostService weaveSocialPostService;
        protected WeaveConfigurationData configData;

        private bool disableCommentsOverride;
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the override alone disables comments, and a null
        /// configData simply counts as enabled.
        /// </summary>
        private bool disableComments { get { return disableCommentsOverride || configData != null && configData.CommentsDisabled; } }

        /// <summary>
        /// True while UpdateText sets the toggles from the post data, so the toggle handlers ignore those changes.
        /// </summary>
        private bool applyingPostState;


		protected void Awake() {
            //Prevent flash by init canvasGroup to 0.
            disableCommentsOverride = false;
			canvasGroup.alpha = 0;

            //Get necessary services
            feedService = GlobalServiceLocator.Instance.Get<FeedService>();
            avatarImageDownloadService = GlobalServiceLocator.Instance.Get<AvatarImageDownloadService>();
            bannerImageDownloadService = GlobalServiceLocator.Instance.Get<BannerImageDownloadService>();
            rewardImageDownloadService = GlobalServiceLocator.Instance.Get<RewardImageDownloadService>();
            localizationLibrary = GlobalServiceLocator.Instance.Get<LocalizationLibrary>();
            weaveSocialPostService = GlobalServiceLocator.Instance.Get<WeaveSocialPostService>();
            configData = GlobalServiceLocator.Instance.Get<WeaveConfigurationData>();
        }

		protected void Update() {
			if (canvasGroup.alpha == 0) canvasGroup.alpha = 1;
            // The override keeps the toggle visible but not interactive, while the config setting
            // hides the toggle completely.
            if (disableCommentsOverride) commentToggle.DisableInteraction();
            else commentToggle.gameObject.SetActive(!disableComments);
			// The flag is static, so an avatar load on any item can trigger this, and the first
			// item to update clears it. Deactivating and reactivating the parent makes its layout
			// rebuild around the loaded image.
			if (refreshLayout) {
				refreshLayout = false;
				transform.parent.gameObject.SetActive(false);
				transform.parent.gameObject.SetActive(true);
			}
		}

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
            this.communicationChannel = communicationChannel;
        }
        
        /// <summary>
        /// Removes the toggle's listeners, so call it after Initialize, because BindButtons adds
        /// OnFeedItemClicked again.
        /// </summary>
        public void DisableComments() {
            disableCommentsOverride = true;
            commentToggle.onValueChanged.RemoveAllListeners();
        }

        /// <summary>
        /// UpdateText runs before BindButtons, so the first isOn assignments happen before any
        /// listener exists. Each call adds the listeners again, so an already initialized view is
        /// refreshed through Aggregate instead.
        /// </summary>
        public virtual void Initialize(PostData postData) {
			localizationLibrary = GlobalServiceLocator.Instance.Get<LocalizationLibrary>();

			this.postData = postData;

			UpdateText();
			BindButtons();

			//Load correct picture
			if (!string.IsNullOrEmpty(this.postData.PictureURL)) {
				// For example, "LEVELLED_UP" loads through the reward service, "BECAME_FRIENDS"
				// loads through the avatar service, and any other action falls back to the banner
				// service.
				switch (this.postData.Action) {
					case "ACHIEVEMENT_COMPLETED":
					case "TOURNAMENT_ENDED":
					case "LEVELLED_UP":
						rewardImageDownloadService.LoadImage(pictureImage, this.postData.PictureURL);
						break;
					case "BECAME_FRIENDS":
					case "CHANGED_PROFILE_PICTURE":
						avatarImageDownloadService.LoadImage(pictureImage, this.postData.PictureURL);
						break;
					default:
						bannerImageDownloadService.LoadImage(pictureImage, this.postData.PictureURL);
						break;
				}
			} else {
				// With no picture URL, the picture is hidden rather than left empty.
				pictureImage.gameObject.SetActive(false);
			}
        }

        /// <summary>
        /// Refreshes only the texts and toggles; the picture and the listeners stay as Initialize
        /// left them.
        /// </summary>
        public virtual void Aggregate(PostData postData) {
            this.postData = postData;
            UpdateText();
        }

        private void BindButtons() {
			userButton.onClick.AddListener(OnUserNameClicked);
            // The avatar's callback sets the shared refreshLayout flag that Update acts on.
            avatarImageDownloadService.LoadImage(profileImage, postData.User.AvatarURL, () => { refreshLayout = true; });
			likeToggle.onValueChanged.AddListener(OnLikeToggleChanged);
            commentToggle.onValueChanged.AddListener(OnFeedItemClicked);
        }

		
		/// <summary>
		/// Rebuilds every text, count and toggle from postData, and runs after each change to
		/// postData.
		/// </summary>
		private void UpdateText() {
			userText.SetData(postData.User.FullName);
			titleText.UpdateText(postData.Title);
			SetFromMetaData();
			likesAmountText.UpdateText(postData.LikeAmount.ToString());
			commentAmountText.UpdateText(postData.CommentAmount.ToString());
			// Setting isOn here can fire the bound toggle listeners; the handlers ignore changes
			// made while applyingPostState is set, so a refresh does not send or open anything.
			applyingPostState = true;
			try {
				likeToggle.isOn = postData.LikedByYou;
				commentToggle.isOn = postData.CommentedByYou;
			} finally {
				applyingPostState = false;
			}
            postTimeText.SetData(localizationLibrary.GetLocalizedPostTimeText(postData.UpdatedAt));
		}

		private void SetFromMetaData() {
			//Description from meta data
			descriptionText.UpdateText(postData.MetaData.GetString("description", string.Empty));
			// Only hides the description; no code here shows it again.
			if (string.IsNullOrEmpty(descriptionText.text)) descriptionText.gameObject.SetActive(false);

			//Links connected to text.
			DataContainer[] links = postData.MetaData.GetDataContainerArray("links");
			if (links == null || links.Length == 0) return;
			// Each link registers its "key" variable in both the title and the description, and a
			// click on either one passes that link's container to OnLinkClicked. For example, a
			// link with key "k" and text "Play" replaces k in both texts with a "Play" button.
			foreach (DataContainer link in links) {
				titleText.SetButtonVariable(link.GetString("key", string.Empty), link.GetString("text", string.Empty), titleLinkButtonStyleSettings, () => { OnLinkClicked(link); });
				descriptionText.SetButtonVariable(link.GetString("key", string.Empty), link.GetString("text", string.Empty), descriptionLinkButtonStyleSettings, () => { OnLinkClicked(link); });
			}
		}

		private void OnLinkClicked(DataContainer metaData) {
			// The link type is read as an int from the container, and a value that matches no case
			// does nothing.
			LinkType linkType = (LinkType)metaData.GetInt("linkType");

			switch (linkType) {
                case LinkType.APP:
                    string weaveId = metaData.GetString("weaveId", string.Empty);
                    ApplicationData appData = configData.GetAppConfiguration(weaveId);
                    // An app id that has no configuration ends the click without opening anything.
                    if (appData == null) return;
                    string playUri = appData.AndroidGameURI;
                    string storeLink = appData.AndroidGameAppStoreLink;
                    OpenAppUtils.OpenAppOrGoToStore(playUri, storeLink); 
                    break;
				case LinkType.POST:
                    feedService.GetPost(
                        metaData.GetInt("postId", -1),
                        (bool success, RequestError error, PostData linkedPost) => {
                            // The request completes later, so it stops if this view has been
                            // destroyed in the meantime.
                            if (!this || !gameObject){ return; }
                            SingleFeedItemViewUI.CurrentPost = linkedPost;
                            communicationChannel.Invoke<OpenFeedItemEvent>(new OpenFeedItemEvent());
                        });
					break;
				case LinkType.HYPERLINK:
					string url = metaData.GetString("url", string.Empty);
					// Only absolute http or https URLs are opened.
					if (IsWebUrl(url)) Application.OpenURL(url);
					break;
				case LinkType.USERNAME:
					string username = metaData.GetString("text", string.Empty);
					string userId = metaData.GetString("userId", string.Empty);
					WeaveUserService weaveUserService = GlobalServiceLocator.Instance.Get<WeaveUserService>();
                    weaveUserService.GetUser(userId, (bool success, IUser user) => {
                        // Navigates only when the user lookup succeeds, and only while this view
                        // still exists.
                        if (!this || !gameObject){ return; }
                        if (success){
                            ProfilePageUI.ProfilePageUser = user;
                            communicationChannel.Invoke<GoToProfileEvent>(new GoToProfileEvent());
                        }
                    });
					break;
			}
		}

		private static bool IsWebUrl(string url) {
			System.Uri uri;
			return System.Uri.TryCreate(url, System.UriKind.Absolute, out uri)
				&& (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps);
		}

		private void OnUserNameClicked() {
			ProfilePageUI.ProfilePageUser = postData.User;
            communicationChannel.Invoke<GoToProfileEvent>(new GoToProfileEvent());
        }

		//LIKES
		private void OnLikeToggleChanged(bool isOn) {
			if (applyingPostState) return;
			//like = reaction by logged in user
			if (postData.LikedByYou) {
				//already liked so now needs to unlike
				feedService.UnlikePost(postData.ID, OnUnlikePost);
			} else {
				//not liked - so now needs to like
				feedService.LikePost(postData.ID, OnPostLiked);
			}
		}

		/// <summary>
		/// Keeps the old postData on failure, but still calls UpdateText so the toggles return to
		/// the stored state.
		/// </summary>
		private void OnReactionsReceived(bool success, RequestError error, PostData postData) {
			if (success) {
				this.postData = postData;
			}
			UpdateText();
		}

		/// <summary>
		/// On success it also sends a social post through weaveSocialPostService with the post's id
		/// and the post author's trimmed full name.
		/// </summary>
		private void OnPostLiked(bool success, RequestError error, PostData postData, ReactionData data) {
			if (success) {
				this.postData = postData;
				weaveSocialPostService.SendPostLiked(this.postData.ID, this.postData.User.FullName.Trim(), OnPostLikedPostPosted);
			}
			UpdateText();
		}

		private void OnUnlikePost(bool success, RequestError error, PostData postData) {
			if (success) {
				this.postData = postData;
			}
			// Calling UpdateText even on failure resets the like toggle to the unchanged postData.
			UpdateText();
		}

		/// <summary>
		/// The reply to the liked-post message is not used.
		/// </summary>
		private void OnPostLikedPostPosted(bool success, RequestError error, PostData post) {
		}

		//COMMENTS
		private void OnFeedItemClicked(bool isOn) {
			if (applyingPostState) return;
			// Skips the open when this post is already the current one, so toggling again does not
			// reopen it.
			if (SingleFeedItemViewUI.CurrentPost != postData) {
				SingleFeedItemViewUI.CurrentPost = postData;
                communicationChannel.Invoke<OpenFeedItemEvent>(new OpenFeedItemEvent());
			}
		}

		/// <summary>
		/// Static, and shared by every post item.
		/// </summary>
		private static bool refreshLayout = false;
	}
}
