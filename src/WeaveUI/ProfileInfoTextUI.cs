using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;
using UnityEngine;

namespace WeaveUI {
    /// <summary>
    /// This class has functionality to populate the text views with content
    /// For example the amount of games played and the immber of friends
    /// </summary>
    public class ProfileInfoTextUI : MonoBehaviour {
        [SerializeField] private UIElement friendTextElement = null;
        [SerializeField] private UIElement gamesTextElement = null;

        private FriendsService friendsService;

        private UIElementTextSetting friendText { get { return friendTextElement.Get<UIElementTextSetting>(); } }
        private UIElementTextSetting gamesText { get { return gamesTextElement.Get<UIElementTextSetting>(); } }

        /// <summary>
        /// Reads the profile user once here, so it must already be pushed onto the history before
        /// this object wakes.
        /// </summary>
        protected void Awake () {
            friendsService = GlobalServiceLocator.Instance.Get<FriendsService>();
            IUser user = ProfilePageUI.ProfilePageUser;
            // Placeholders stay visible until each request succeeds; failed requests leave the
            // dash.
            friendText.SetData("-");
            gamesText.SetData("-");

            var weaveUserService = GlobalServiceLocator.Instance.Get<WeaveUserService>();
            weaveUserService.RetrieveActiveAppsForUser(user, (success, error, callbackUser, activeApps) => {
                if (!success) {
                    return;
                }
                // If activeApps is -1, it means we have no apps, display -
                gamesText.SetData(activeApps == -1 ? "-" : activeApps.ToString());
            });

            friendsService.RetrieveNumberOfFriendsForUsers(user, (success, error, callbackUser, numFriends) => {
                if (!success) {
                    return;
                }
                // If numFriends is -1, it means the current user doesn't have permission to view, display -
                friendText.SetData(numFriends == -1 ? "-" : numFriends.ToString());
            });
        }

        /// <summary>
        /// Polls the cache every frame so friend changes made elsewhere on the page, such as
        /// unfriending, show without a new request.
        /// </summary>
        protected void Update () {
            var cachedNumFriends = friendsService.GetCachedNumberOfFriendsForUser(ProfilePageUI.ProfilePageUser);
            friendText.SetData(cachedNumFriends == -1 ? "-" : cachedNumFriends.ToString());
        }
    }

}
