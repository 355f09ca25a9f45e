using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave.FeedServer;

namespace Sticky.Utils.Weave
{
	public delegate void RetrieveFeedHandler(bool success, Error error, FeedData feedData);
	public delegate void RetrievePostHandler(bool success, RequestError error, PostData post);
	public delegate void PostReactionHandler(bool success, RequestError error, PostData post, ReactionData reaction);

	/// <summary>
	/// The social feed on Weave: retrieves posts and their reactions, posts messages, likes and
	/// comments. Every post received is kept by its ID, so all views share one copy of a post. A
	/// message that fails to post is kept and sent again by TrySendingCachedPosts.
	/// </summary>
	public class FeedService : IService
	{
		private readonly WeaveRequestService weaveRequestService;
		private readonly WeaveUserService userService;
		private readonly WeaveConfigurationData configData;
		private readonly Dictionary<int, PostData> posts = new Dictionary<int, PostData>();
		private readonly List<KeyValuePair<PostData, FeedMessagePostHandler>> cachedPosts = new List<KeyValuePair<PostData, FeedMessagePostHandler>>();

		public FeedService(WeaveRequestService weaveRequestService, WeaveUserService userService, WeaveConfigurationData configData)
		{
			this.weaveRequestService = weaveRequestService;
			this.userService = userService;
			this.configData = configData;
		}

		/// <summary>
		/// The posts of these apps (all apps when none), of friends only or of everyone, and of
		/// these users (everyone's when none), newest first.
		/// </summary>
		public void RetrieveFeed(string[] appIds, bool friendsOnly, string[] usernames, RetrieveFeedHandler callback)
		{
			string url = "feed?app_ids=" + string.Join(",", appIds) + "&usernames=" + string.Join(",", usernames) + (friendsOnly ? "&friends=1" : string.Empty);
			weaveRequestService.PerformRequest(url, friendsOnly, delegate (WeaveRequestResult result)
			{
				if (result.Error != null)
				{
					callback(false, result.Error, null);
					return;
				}
				var feed = new List<PostData>();
				foreach (DataContainer postData in DataContainerJSONSerializer.Deserialize(result.ResponseText).GetDataContainerArray("data", new DataContainer[0]))
				{
					feed.Add(ReadPost(postData));
				}
				callback(true, null, new FeedData(feed.ToArray()));
			});
		}

		public void GetPost(int postId, RetrievePostHandler callback)
		{
			weaveRequestService.PerformRequest("feed/" + postId, false, result => OnPostAnswered(result, callback));
		}

		/// <summary>
		/// The post with its likes and comments.
		/// </summary>
		public void RetrieveReactions(int postId, RetrievePostHandler callback)
		{
			weaveRequestService.PerformRequest("feed/" + postId + "/reactions", false, result => OnPostAnswered(result, callback));
		}

		public void PostMessage(PostData message, FeedMessagePostHandler callback)
		{
			var form = new LoggedWWWForm();
			form.AddField("title", message.Title);
			form.AddField("meta_data", DataContainerJSONSerializer.Serialize(message.MetaData ?? new DataContainer()));
			form.AddField("picture_url", message.PictureURL ?? string.Empty);
			form.AddField("action", message.Action ?? string.Empty);
			weaveRequestService.PerformRequest("feed", true, delegate (WeaveRequestResult result)
			{
				if (result.Error != null)
				{
					cachedPosts.Add(new KeyValuePair<PostData, FeedMessagePostHandler>(message, callback));
					callback(false, result.Error, message);
					return;
				}
				callback(true, null, ReadPost(DataContainerJSONSerializer.Deserialize(result.ResponseText).GetDataContainer("data")));
			}, form);
		}

		/// <summary>
		/// Posts again the messages that failed to post; one that fails again is kept again.
		/// </summary>
		public void TrySendingCachedPosts()
		{
			var toSend = new List<KeyValuePair<PostData, FeedMessagePostHandler>>(cachedPosts);
			cachedPosts.Clear();
			foreach (var cachedPost in toSend)
			{
				PostMessage(cachedPost.Key, cachedPost.Value);
			}
		}

		public void LikePost(int postId, PostReactionHandler callback)
		{
			PostReaction(postId, ReactionType.LIKE, string.Empty, callback);
		}

		public void PostComment(int postId, string message, PostReactionHandler callback)
		{
			PostReaction(postId, ReactionType.COMMENT, message, callback);
		}

		public void UnlikePost(int postId, RetrievePostHandler callback)
		{
			weaveRequestService.PerformRequest("feed/" + postId + "/unlike", true, delegate (WeaveRequestResult result)
			{
				if (result.Error == null && posts.ContainsKey(postId))
				{
					posts[postId].DeleteLike();
				}
				OnPostAnswered(result, callback);
			}, new LoggedWWWForm());
		}

		private void PostReaction(int postId, ReactionType type, string body, PostReactionHandler callback)
		{
			var form = new LoggedWWWForm();
			form.AddField("type", (int)type);
			form.AddField("body", body);
			weaveRequestService.PerformRequest("feed/" + postId + "/reactions", true, delegate (WeaveRequestResult result)
			{
				if (result.Error != null)
				{
					callback(false, result.Error, posts.ContainsKey(postId) ? posts[postId] : null, null);
					return;
				}
				DataContainer data = DataContainerJSONSerializer.Deserialize(result.ResponseText).GetDataContainer("data");
				var reaction = new ReactionData(data.GetDataContainer("reaction"), userService);
				callback(true, null, ReadPost(data.GetDataContainer("post"), reaction), reaction);
			}, form);
		}

		private void OnPostAnswered(WeaveRequestResult result, RetrievePostHandler callback)
		{
			if (result.Error != null)
			{
				callback(false, result.Error, null);
				return;
			}
			DataContainer data = DataContainerJSONSerializer.Deserialize(result.ResponseText).GetDataContainer("data");
			var reactions = new List<ReactionData>();
			foreach (DataContainer reaction in data.GetDataContainerArray("reactions", new DataContainer[0]))
			{
				reactions.Add(new ReactionData(reaction, userService));
			}
			callback(true, null, ReadPost(data, reactions.ToArray()));
		}

		/// <summary>
		/// The post kept under its ID, brought up to date with this answer: the reactions are added
		/// first, so the counts are the server's. The post's and the reactions' users get their
		/// names and pictures from the answer's "user" entries.
		/// </summary>
		private PostData ReadPost(DataContainer data, params ReactionData[] reactions)
		{
			UpdateUser(data.GetDataContainer("user"));
			foreach (DataContainer reactionData in data.GetDataContainerArray("reactions", new DataContainer[0]))
			{
				UpdateUser(reactionData.GetDataContainer("user"));
			}
			var post = new PostData(data, userService, configData);
			PostData kept;
			if (!posts.TryGetValue(post.ID, out kept))
			{
				kept = post;
				posts[post.ID] = post;
			}
			foreach (ReactionData reaction in reactions)
			{
				kept.AddReaction(reaction);
			}
			kept.Aggregate(post);
			return kept;
		}

		private void UpdateUser(DataContainer user)
		{
			if (user != null)
			{
				string id = user.GetInt("id", -1).ToString();
				IUser current = userService.GetCachedCurrentUser();
				userService.UpdateOrCreateUser(id, user.GetString("username", string.Empty), user.GetString("picture", string.Empty), isYou: current != null && current.ID == id ? UserBoolValue.TRUE : UserBoolValue.FALSE);
			}
		}
	}
}
