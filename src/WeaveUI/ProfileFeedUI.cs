using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace WeaveUI {
    /// <summary>
    /// This class is a feed that populates with my account's activity
    /// </summary>
    public class ProfileFeedUI : FeedUI {

        protected override FeedFilterService GetFeedFilterService() {
            var filterService = GlobalServiceLocator.Instance.Get<FeedFilterServiceFactory>().Construct();
            // Filters the feed to the user at the top of the profile history by first name; with
            // no history the filter holds a single null.
            filterService.SetFilterUsernames(new string[] { ProfilePageUI.ProfilePageUser?.FirstName });
            return filterService;
        }
    }
}
