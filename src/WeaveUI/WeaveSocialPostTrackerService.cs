/*
 * Turns friend and achievement events into feed posts. The constructor subscribes once to
 * FriendsService.FriendRequestAcceptedEvent and AchievementService.AchievementCompletedEvent. Each
 * handler forwards to WeaveSocialPostService, which builds and posts the message.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Weave.FeedServer;
using Sticky.Utils.Weave;

namespace WeaveUI
{
	public class WeaveSocialPostTrackerService : IService
	{
		WeaveSocialPostService weaveSocialPostService;
		AchievementService achievementService;
		WeaveLoginService weaveLoginService;

		public WeaveSocialPostTrackerService(WeaveSocialPostService weaveSocialPostService, FriendsService friendsService, AchievementService achievementService, WeaveLoginService weaveLoginService)
		{
			this.weaveSocialPostService = weaveSocialPostService;
			this.weaveLoginService = weaveLoginService;

			friendsService.FriendRequestAcceptedEvent += OnFriendRequestAcceptedEvent;
			achievementService.AchievementCompletedEvent += OnAchievementCompletedEvent;
		}

		void OnFriendRequestAcceptedEvent(Sticky.Utils.Users.IUser newFriend)
		{
			// The friend's first name, not a username, becomes the link text. The friend's avatar
			// becomes the post image.
			weaveSocialPostService.SendJustBecameFriendsMessage(newFriend.ID, newFriend.FirstName, newFriend.AvatarURL, delegate {});
		}

		void OnAchievementCompletedEvent(Achievement achievement, bool retrievedFromServer)
		{
			// Only achievements completed locally while logged in are posted, so an achievement
			// loaded from the server is not announced again.
			if (!retrievedFromServer && weaveLoginService.IsLoggedIn)
			{
				weaveSocialPostService.SendAchievementCompletedEvent(achievement, null);
			}
		}
	}

	public class WeaveSocialPostTrackerServiceFactory : IServiceFactory<WeaveSocialPostTrackerService>
	{
		/// <summary>
		/// The post service must be registered with the locator, because this constructor
		/// subscribes to events immediately.
		/// </summary>
		public WeaveSocialPostTrackerService Construct(IServiceLocator serviceLocator)
		{
			return new WeaveSocialPostTrackerService(serviceLocator.Get<WeaveSocialPostService>(), serviceLocator.Get<FriendsService>(), serviceLocator.Get<AchievementService>(), serviceLocator.Get<WeaveLoginService>());
		}
	}
}
