/*
 * Drives the profile page for the user at the top of a static history stack. Each assignment to
 * ProfilePageUser pushes a user, the getter reads the newest, and the back button pops one before
 * navigating back. Awake loads the avatar and name, sets which friend and edit buttons show, and
 * wires the buttons and the two tab toggles. The toggles share a group, so turning one tab on
 * turns the other off. Friend actions call FriendsService and refresh the button states in the
 * callback whatever the result.
 */
using Sticky.Utils;
using Sticky.Utils.ERA;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Injection;
using Sticky.Utils.Users;
using System.Collections.Generic;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using System;
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Downloads;

namespace WeaveUI {
    public class ProfilePageUI : MonoBehaviour, IActivatorInteractor {
        [SerializeField] private UIElement userNameTextElement = null;
        [SerializeField] private Image avatar = null;
        [SerializeField] private StickyButton addFriendButton = null;
        [SerializeField] private StickyButton unfriendButton = null;
        [SerializeField] private StickyButton cancelPendingFriendRequestButton = null;
        [SerializeField] private StickyButton editProfileButton = null;
        [SerializeField] private UIElement recentActivityToggleElement = null;
        [SerializeField] private UIElement achievementsToggleElement = null;
        [SerializeField] private UIElement backButtonElement = null;
        [SerializeField] private ProfileFeedUI feedUI = null;
        [SerializeField] private ProfileAchievementUI achievementUI = null;
        [SerializeField] private ToggleGroup toggleGroup = null;

        /// <summary>
        /// Static, so the stack outlives any one page and is shared with other views that read
        /// ProfilePageUser, such as the profile feed.
        /// </summary>
        private static List<IUser> ProfilePageUserHistory = new List<IUser>();

        private PlayerProfilePageRunningService playerProfilePageRunningService;
        private FriendsService friendsService;

        private LayerActivator activator;

        private UIElementTextSetting userNameText { get { return userNameTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField] private StickyButton backButton { get { return backButtonElement.Get<StickyButton>(); } }
        private StickyToggle recentActivityToggle { get { return recentActivityToggleElement.Get<StickyToggle>(); } }
        private StickyToggle achievementsToggle { get { return achievementsToggleElement.Get<StickyToggle>(); } }

        /// <summary>
        /// Returns null when the history is empty. Setting a value always pushes, even null.
        /// </summary>
        public static IUser ProfilePageUser {
            get {
                if (ProfilePageUserHistory.Count <= 0) {
                    return null;
                }
                return ProfilePageUserHistory[ProfilePageUserHistory.Count - 1];
            }
            set {
                ProfilePageUserHistory.Add(value);
            }
        }

        protected void Awake() {
            
            // Awake dereferences ProfilePageUser, so a user must be pushed before the page is
            // created.
            GlobalServiceLocator.Instance.Get<AvatarImageDownloadService>().LoadAvatar(avatar, ProfilePageUser.AvatarURL);
            playerProfilePageRunningService = GlobalServiceLocator.Instance.Get<PlayerProfilePageRunningService>();
            friendsService = GlobalServiceLocator.Instance.Get<FriendsService>();
            userNameText.SetData(ProfilePageUser.FullName);
            SetButtonStates();
            addFriendButton.onClick.AddListener(OnAddFriendButtonClicked);
            unfriendButton.onClick.AddListener(OnUnfriendButtonClicked);
            cancelPendingFriendRequestButton.onClick.AddListener(OnCancelPendingFriendRequestButtonClicked);
            backButton.onClick.AddListener(OnBackButtonClicked);
            achievementsToggle.group = toggleGroup;
            recentActivityToggle.group = toggleGroup;
            achievementsToggle.onValueChanged.AddListener(OnAchievementsTabToggleChanged);
            recentActivityToggle.onValueChanged.AddListener(OnRecentActivityTabToggleChanged);
        }

        protected void Start() {
            // Runs after Awake has added the toggle listeners, so switching this toggle from off
            // to on fires OnRecentActivityTabToggleChanged and enables the feed.
            recentActivityToggle.isOn = true;
        }

        public void RegisterActivator(LayerActivator activator) {
            this.activator = activator;
            // The back button is hidden while PlayerProfilePageRunningService reports that it is
            // running.
            backButtonElement.gameObject.SetActive(!playerProfilePageRunningService.IsRunning);
        }

        private void OnBackButtonClicked() {
            // Pops the current user first, so ProfilePageUser again returns the user of the page
            // underneath.
            ProfilePageUserHistory.RemoveAt(ProfilePageUserHistory.Count - 1);
            // If the previous layer state's name exactly matches one of these, the feed is told to
            // reuse cached data rather than reload.
            if(activator.PreviousState.Name == "Feed (don't rename)" || activator.PreviousState.Name == "Tab 3 - Player Profile (don't rename)" || 
                 activator.PreviousState.Name == "Profile (don't rename)" || activator.PreviousState.Name == "Clear State -> Tab 3 (don't rename)" ||
                 activator.PreviousState.Name == "Clear state -> Profile (don't rename)") {
                FeedUI.ShouldUseCachedData = true;
            }
            activator.GoBack();
        }

        private void OnCancelPendingFriendRequestButtonClicked() {
            friendsService.CancelFriendRequest(ProfilePageUser.ID, string.Empty, (success, user, error) => {
                SetButtonStates();
            });
        }

        private void OnAchievementsTabToggleChanged(bool toggledOn)
        {
            // The group also sends an off event to the tab being left. Ignoring it makes each
            // switch act once.
            if(!toggledOn) {
                return;
            }
            feedUI.Disable();
            achievementUI.Enable();
        }

        private void OnRecentActivityTabToggleChanged(bool toggledOn) {
            if (!toggledOn) {
                return;
            }
            achievementUI.Disable();
            feedUI.Enable();
        }

        private void OnAddFriendButtonClicked() {
            // If this user has already sent us a request, the add button accepts it. Otherwise it
            // sends a new one.
            if (friendsService.HavePendingFriendRequestFromUser(ProfilePageUser)) {
                //Accept friend request
                friendsService.AcceptFriendRequest(ProfilePageUser.ID, string.Empty, (success, user, error) => {
                    SetButtonStates();
                });
            }
            else {
                //Send request
                friendsService.AddFriend(ProfilePageUser.ID, string.Empty, (success, user, error, newFriendRequest) => {
                    SetButtonStates();
                });
            }
        }

        private void OnUnfriendButtonClicked() {
            friendsService.RemoveFriend(ProfilePageUser.ID, string.Empty, (success, user, error) => {
                SetButtonStates();
            });
        }

        private void SetButtonStates() {
            //Bool checks
            bool isYou = ProfilePageUser.IsYou == UserBoolValue.TRUE;
            // Any UserBoolValue other than TRUE counts as false. On your own profile only edit and
            // the achievements tab show. A blocked user gets no friend buttons, and a friend gets
            // unfriend. A non-friend gets cancel if we have a pending sent request, and add
            // otherwise. For example, IsFriend false with a sent request shows only cancel.
            bool isBlocked = ProfilePageUser.IsBlocked == UserBoolValue.TRUE;
            bool isFriend = ProfilePageUser.IsFriend == UserBoolValue.TRUE;
            bool havePendingFriendRequestToUser = friendsService.UserHasPendingSentFriendRequest(ProfilePageUser);

            //Element states
            recentActivityToggle.interactable = isYou;
            // On someone else's profile the achievements toggle is hidden and the recent-activity
            // toggle is not interactable, which leaves the feed as the only view.
            achievementsToggle.gameObject.SetActive(isYou);
            cancelPendingFriendRequestButton.gameObject.SetActive(!isYou && !isBlocked && !isFriend && havePendingFriendRequestToUser);
            addFriendButton.gameObject.SetActive(!isYou && !isBlocked && !isFriend && !havePendingFriendRequestToUser);
            unfriendButton.gameObject.SetActive(!isYou && !isBlocked && isFriend);
            editProfileButton.gameObject.SetActive(isYou);
        }
    }
}
