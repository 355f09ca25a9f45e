/*
 * Builds social feed posts and hands them to the base class's FeedService. Each Send method looks
 * up a title and description in the post localization library under one type key, such as "LIKED".
 * It packs the description and any link containers into a DataContainer, then posts a PostData
 * carrying the title, that data, an optional image URL and the same type key. The Create helpers
 * build the link containers, each with a linkType, a key and display text. The factory fills all
 * five dependencies from a service locator.
 */
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using Sticky.Utils.Weave.FeedServer;

namespace WeaveUI
{
	public class WeaveSocialPostService : PostService
	{
		/// <summary>
		/// Supplies the app name, the app banner URL and the app ID that CreateAppLink and
		/// SendPlayedGameForTheFirstTimeMessage read.
		/// </summary>
		protected WeaveConfigurationData config;
		protected PostLocalizationLibrary postLibrary;
		protected ConfigDataAchievements configDataAchievements;

		protected IRewardLibraryService rewardLibrary;

		public WeaveSocialPostService (FeedService feedService, WeaveConfigurationData config, IRewardLibraryService rewardLibrary, PostLocalizationLibrary postLibrary, ConfigDataAchievements configDataAchievements) : base (feedService)
		{
			this.config = config;
			this.rewardLibrary = rewardLibrary;
			this.postLibrary = postLibrary;
			this.configDataAchievements = configDataAchievements;
		}

		/// <summary>
		/// Replacing a null callback with an empty delegate means PostMessage always gets a
		/// handler; every Send method repeats this step.
		/// </summary>
		public void SendAchievementCompletedEvent(Achievement achievement, FeedMessagePostHandler callback = null)
		{
			if (callback == null)
			{
				callback = delegate {};
			}

			// The achievement's configured title fills the "title" parameter of this template,
			// after debug localization markers are stripped.
			UnlocalizedStringItem achievementTitle = new UnlocalizedStringItem(postLibrary.GetPostTitle("ACHIEVEMENT_COMPLETED").value.Value, StringItem.Effect.NoEffect);
			achievementTitle.SetParameter("title", StringItem.RemoveDebugLocalizationMarker(configDataAchievements.GetConfig(achievement.AchievementID).Title.Value));

			// The description text comes from the "ACHIEVEMENT_COMPLETED" entry, as do the title and
			// post type.
			UnlocalizedStringItem achievementDescription = new UnlocalizedStringItem(postLibrary.GetPostDescription("ACHIEVEMENT_COMPLETED").value.Value, StringItem.Effect.NoEffect);
			// Only the first reward item is described, so the achievement needs at least one
			// reward item. Its item type also supplies the post image through IconURL.
			RewardConfiguration rewardData = rewardLibrary.GetRewardConfigurationForItem (achievement.Reward.Items[0].ItemType);
			// The quantity suffix appears only above 1. Quantity 1 gives the item name alone,
			// quantity 3 gives the name followed by " x3", and 0 or a negative value also gives
			// the name alone.
			achievementDescription.SetParameter("item", StringItem.RemoveDebugLocalizationMarker(rewardData.ItemName + (achievement.Reward.Items[0].Quantity <= 1 ? string.Empty : " x" + achievement.Reward.Items[0].Quantity)));

			DataContainer postData = new DataContainer ();
			postData.Set ("description", StringItem.RemoveDebugLocalizationMarker(achievementDescription.Value));

			// A single app link lets the post point back to the game.
			postData.Set ("links", new DataContainer[] {
				CreateAppLink("game"),
			});

			PostData message = new PostData(StringItem.RemoveDebugLocalizationMarker(achievementTitle.Value), postData, rewardData.IconURL, "ACHIEVEMENT_COMPLETED");
			feedService.PostMessage(message, callback);
		}

		/// <summary>
		/// This method has no default for callback but still accepts null.
		/// </summary>
		public void SendPostLiked(int postId, string username, FeedMessagePostHandler callback)
		{
			if (callback == null)
			{
				callback = delegate {};
			}

			// The liked and commented posts use the same localization key for the button text,
			// filled with the acting user's name.
			StringItem usernameDisplay = new LocalizedStringItem("weavesocial", "post_user_liked_comment_post_button_text");
			usernameDisplay.SetParameter("username", username);

			DataContainer postData = new DataContainer ();
			postData.Set ("description", StringItem.RemoveDebugLocalizationMarker(postLibrary.GetPostDescription("LIKED").value));

			// The link text is the localized username phrase, and the link carries the post's id
			// so it points at that post.
			postData.Set ("links", new DataContainer[] {
				CreatePostLink("post", usernameDisplay.Value, postId)
			});

			PostData message = new PostData(StringItem.RemoveDebugLocalizationMarker(postLibrary.GetPostTitle("LIKED").value), postData, null, "LIKED");
			feedService.PostMessage(message, callback);
		}

		/// <summary>
		/// Same layout as SendPostLiked, but the title and description come from the "COMMENTED"
		/// entry.
		/// </summary>
		public void SendCommentedOnPost(int postId, string username, FeedMessagePostHandler callback)
		{
			if (callback == null)
			{
				callback = delegate {};
			}

			StringItem usernameDisplay = new LocalizedStringItem("weavesocial", "post_user_liked_comment_post_button_text");
			usernameDisplay.SetParameter("username", username);

			DataContainer postData = new DataContainer ();
			postData.Set ("description", StringItem.RemoveDebugLocalizationMarker(postLibrary.GetPostDescription("COMMENTED").value));

			postData.Set ("links", new DataContainer[] {
				CreatePostLink("post", usernameDisplay.Value, postId)
			});
			

			PostData message = new PostData(StringItem.RemoveDebugLocalizationMarker(postLibrary.GetPostTitle("COMMENTED").value), postData, null, "COMMENTED");
			feedService.PostMessage(message, callback);
		}

		/// <summary>
		/// No links are attached. The new picture URL is the post image.
		/// </summary>
		public void SendChangedProfilePictureMessage(string newPictureURL, FeedMessagePostHandler callback = null)
		{
			if (callback == null)
			{
				callback = delegate {};
			}

			DataContainer postData = new DataContainer ();
			postData.Set ("description", StringItem.RemoveDebugLocalizationMarker(postLibrary.GetPostDescription("CHANGED_PROFILE_PICTURE").value));

			PostData message = new PostData(StringItem.RemoveDebugLocalizationMarker(postLibrary.GetPostTitle("CHANGED_PROFILE_PICTURE").value), postData, newPictureURL, "CHANGED_PROFILE_PICTURE");
			feedService.PostMessage(message, callback);
		}

		public void SendChangedUsernameMessage(string userId, string oldUsername, string newUsername, FeedMessagePostHandler callback = null)
		{
			if (callback == null)
			{
				callback = delegate {};
			}

			DataContainer postData = new DataContainer ();
			postData.Set ("description", StringItem.RemoveDebugLocalizationMarker(postLibrary.GetPostDescription("CHANGED_USERNAME").value));

			// Two user links point at the same userId, keyed "oldUsername" and "newUsername" so
			// the description can place each name.
			postData.Set ("links", new DataContainer[] {
				CreateUserLink("oldUsername", userId, oldUsername),
				CreateUserLink("newUsername", userId, newUsername)
			});

			PostData message = new PostData(StringItem.RemoveDebugLocalizationMarker(postLibrary.GetPostTitle("CHANGED_USERNAME").value), postData, null, "CHANGED_USERNAME");
			feedService.PostMessage(message, callback);
		}

		/// <summary>
		/// The friend's profile picture becomes the post image, and one user link names the friend.
		/// </summary>
		public void SendJustBecameFriendsMessage(string userId, string username, string friendsProfilePictureURL, FeedMessagePostHandler callback = null)
		{
			if (callback == null)
			{
				callback = delegate {};
			}

			DataContainer postData = new DataContainer ();
			postData.Set ("description", StringItem.RemoveDebugLocalizationMarker(postLibrary.GetPostDescription("BECAME_FRIENDS").value));

			postData.Set ("links", new DataContainer[] {
				CreateUserLink("username", userId, username),
			});

			PostData message = new PostData(StringItem.RemoveDebugLocalizationMarker(postLibrary.GetPostTitle("BECAME_FRIENDS").value), postData, friendsProfilePictureURL, "BECAME_FRIENDS");
			feedService.PostMessage(message, callback);
		}

		public void SendPlayedGameForTheFirstTimeMessage(FeedMessagePostHandler callback = null)
		{
			if (callback == null)
			{
				callback = delegate {};
			}

			DataContainer postData = new DataContainer ();
			postData.Set ("description", StringItem.RemoveDebugLocalizationMarker(postLibrary.GetPostDescription("STARTED_PLAYING_GAME").value));

			postData.Set ("links", new DataContainer[] {
				CreateAppLink("game"),
			});

			// The app banner from the configuration is the post image.
			PostData message = new PostData(StringItem.RemoveDebugLocalizationMarker(postLibrary.GetPostTitle("STARTED_PLAYING_GAME").value), postData, config.ApplicationData.AppBannerURL, "STARTED_PLAYING_GAME");
			feedService.PostMessage(message, callback);
		}

		/// <summary>
		/// A generic URL link. None of the Send methods here call it.
		/// </summary>
		protected DataContainer CreateHyperlink(string textKey, string textValue, string url)
		{
			DataContainer link = new DataContainer ();
			link.Set ("linkType", (int)WeaveSocialFacadeLinkType.LINK_TYPE_HYPERLINK);
			link.Set ("key", textKey);
			link.Set ("text", textValue);
			link.Set ("url", url);
			return link;
		}

		/// <summary>
		/// It reuses the hyperlink type but stores a postId instead of a url.
		/// </summary>
		protected DataContainer CreatePostLink(string textKey, string textValue, int postId)
		{
			DataContainer link = new DataContainer ();
			link.Set ("linkType", (int)WeaveSocialFacadeLinkType.LINK_TYPE_HYPERLINK);
			link.Set ("key", textKey);
			link.Set ("text", textValue);
			link.Set ("postId", postId);
			return link;
		}

		/// <summary>
		/// The username is the visible text, and userId identifies the user the link opens.
		/// </summary>
		protected DataContainer CreateUserLink(string textKey, string userId, string username)
		{
			DataContainer link = new DataContainer ();
			link.Set ("linkType", (int)WeaveSocialFacadeLinkType.LINK_TYPE_USER);
			link.Set ("key", textKey);
			link.Set ("text", username);
			link.Set ("userId", userId);
			return link;
		}

		/// <summary>
		/// The link text is the configured app name with debug markers stripped, and weaveId comes
		/// from the configuration's app ID.
		/// </summary>
		protected DataContainer CreateAppLink(string textKey)
		{
			DataContainer link = new DataContainer ();
			link.Set ("linkType", (int)WeaveSocialFacadeLinkType.LINK_TYPE_WEAVEAPP);
			link.Set ("key", textKey);
			link.Set ("text", StringItem.RemoveDebugLocalizationMarker(config.ApplicationData.AppName.value.Value));
			link.Set ("weaveId", config.WeaveAppID);
			return link;
		}
	}

	public class WeaveSocialPostServiceFactory : IServiceFactory<WeaveSocialPostService>
	{
		
		/// <summary>
		/// Each dependency is resolved from the locator at construction time, in the order the
		/// constructor expects.
		/// </summary>
		public WeaveSocialPostService Construct(IServiceLocator serviceLocator)
		{
			return new WeaveSocialPostService(serviceLocator.Get<FeedService>(), serviceLocator.Get<WeaveConfigurationData>(), serviceLocator.Get<IRewardLibraryService>(), serviceLocator.Get<PostLocalizationLibrary>(), serviceLocator.Get<ConfigDataAchievements>());
		}
	}
}
