/*
 * Holds one feed post with its counters and reactions, and converts it to and from an
 * IDataContainer using a fixed set of keys. A post is either built locally with ID -1, so IsPosted
 * is false, or read from a container. When read from a container, the user is resolved through
 * IUserService and the app through WeaveConfigurationData. Aggregate and AddReaction change the
 * existing instance in place.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.Users;

namespace Sticky.Utils.Weave
{
	public class PostData
	{
		/// <summary>
		/// Keyed by reaction ID, so a reaction seen twice is merged rather than counted again;
		/// adding to this dictionary directly skips the counter updates in AddReaction.
		/// </summary>
		public Dictionary<int, ReactionData> Reactions = new Dictionary<int, ReactionData>();

		public PostData(int id, IUser user, ApplicationData appID, string title, DataContainer metaData, string pictureURL,
						string action, DateTime createdAt, DateTime updatedAt, int likeAmount, int commentAmount, bool likedByYou, bool commentedByYou)
		{
			ID = id;
			User = user;
			App = appID;
			Title = title;
			MetaData = metaData;
			PictureURL = pictureURL;
			Action = action;
			CreatedAt = createdAt;
			UpdatedAt = updatedAt;
			LikeAmount = likeAmount;
			CommentAmount = commentAmount;
			LikedByYou = likedByYou;
			CommentedByYou = commentedByYou;
		}
		
		/// <summary>
		/// Builds a post not yet sent: ID -1 marks it as unposted, and User, App, timestamps and
		/// counters keep their default values.
		/// </summary>
		public PostData(string title, DataContainer metaData, string pictureURL = null, string action = null)
		{
			ID = -1;
			Title = title;
			MetaData = metaData;
			PictureURL = pictureURL;
			Action = action;
		}

		/// <summary>
		/// Reads the keys written by Save; createdAt and updatedAt arrive as Unix timestamp doubles
		/// and are converted to DateTime.
		/// </summary>
		public PostData(IDataContainer dataContainer, IUserService userService, WeaveConfigurationData weaveConfigurationData)
		{
			ID = dataContainer.GetInt("id");
			// Only the user id is known here, so the remaining user values are passed as empty
			// strings, -1, UNKNOWN flags and null.
			User = userService.UpdateOrCreateUser(
				dataContainer.GetString("userId"),
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				-1,
				UserBoolValue.UNKNOWN,
				UserBoolValue.UNKNOWN,
				UserBoolValue.UNKNOWN,
				null);
			App = weaveConfigurationData.GetAppConfiguration(dataContainer.GetString("appId"));
			Title = dataContainer.GetString("title");
			MetaData = dataContainer.GetDataContainer("metaData");
			PictureURL = dataContainer.GetString("pictureURL");
			Action = dataContainer.GetString("action");
			CreatedAt = dataContainer.GetDouble("createdAt").UnixTimeStampToDateTime();
			UpdatedAt = dataContainer.GetDouble("updatedAt").UnixTimeStampToDateTime();
			LikeAmount = dataContainer.GetInt("likeAmount");
			CommentAmount = dataContainer.GetInt("commentAmount");
			LikedByYou = dataContainer.GetBool("likedByYou");
			CommentedByYou = dataContainer.GetBool("commentedByYou");
		}

		public int ID { get; private set; }

		public IUser User { get; private set; }

		public ApplicationData App { get; private set; }

		public string Title { get; private set; }

		public DataContainer MetaData { get; private set; }

		public string PictureURL { get; private set; }

		public string Action { get; private set; }

		public DateTime CreatedAt { get; private set; }

		public DateTime UpdatedAt { get; private set; }

		public int LikeAmount { get; private set; }

		public int CommentAmount { get; private set; }

		public bool LikedByYou { get; private set; }

		public bool CommentedByYou { get; private set; }

		/// <summary>
		/// -1 is the ID set by the local constructor, so any other value, including 0, counts as
		/// posted.
		/// </summary>
		public bool IsPosted { get { return ID != -1; } }

		/// <summary>
		/// Writes the keys the container constructor reads, storing User.ID and App.AppID instead
		/// of the objects and times as Unix timestamps, so the post can be rebuilt from the
		/// container.
		/// </summary>
		public void Save(IDataContainer dataContainer)
		{
			dataContainer.Set("id", ID);
			dataContainer.Set("userId", User.ID);
			dataContainer.Set("appId", App.AppID);
			dataContainer.Set("title", Title);
			dataContainer.Set("metaData", MetaData);
			dataContainer.Set("pictureURL", PictureURL);
			dataContainer.Set("action", Action);
			dataContainer.Set("createdAt", CreatedAt.DateTimeToUnixTimeStamp());
			dataContainer.Set("updatedAt", UpdatedAt.DateTimeToUnixTimeStamp());
			dataContainer.Set("likeAmount", LikeAmount);
			dataContainer.Set("commentAmount", CommentAmount);
			dataContainer.Set("likedByYou", LikedByYou);
			dataContainer.Set("commentedByYou", CommentedByYou);
		}

		/// <summary>
		/// Copies every value from another post except ID and Reactions, so this post's identity
		/// and reaction dictionary are kept.
		/// </summary>
		public void Aggregate(PostData post)
		{
			User = post.User;
			App = post.App;
			Title = post.Title;
			MetaData = post.MetaData;
			PictureURL = post.PictureURL;
			Action = post.Action;
			CreatedAt = post.CreatedAt;
			UpdatedAt = post.UpdatedAt;
			LikeAmount = post.LikeAmount;
			CommentAmount = post.CommentAmount;
			LikedByYou = post.LikedByYou;
			CommentedByYou = post.CommentedByYou;
		}

		/// <summary>
		/// Scans all reactions and returns a new array of those with a matching Type, or an empty
		/// array when none match.
		/// </summary>
		public ReactionData[] GetReactions(ReactionType type)
		{
			List<ReactionData> reactions = new List<ReactionData>();

			foreach (var reaction in Reactions.Values)
			{
				if (reaction.Type == type)
				{
					reactions.Add(reaction);
				}
			}

			return reactions.ToArray();
		}

		/// <summary>
		/// A new ID raises LikeAmount or CommentAmount by one before it is stored; other types
		/// change no counter. A known ID is merged with Aggregate and the counters stay the same.
		/// For example, adding COMMENT 7 twice raises CommentAmount by one only.
		/// </summary>
		public void AddReaction(ReactionData reaction)
		{
			if (Reactions.ContainsKey(reaction.ID))
			{
				Reactions[reaction.ID].Aggregate(reaction);
			}
			else
			{
				switch (reaction.Type)
				{
					case ReactionType.LIKE:
						LikeAmount++;
						break;
					case ReactionType.COMMENT:
						CommentAmount++;
						break;
				}

				Reactions.Add(reaction.ID, reaction);
			}

			// These checks run for both new and merged reactions, and this method only ever sets
			// the flags to true.
			if (reaction.Type == ReactionType.COMMENT && reaction.User.IsYou == UserBoolValue.TRUE)
			{
				CommentedByYou = true;
			}

			if (reaction.Type == ReactionType.LIKE && reaction.User.IsYou == UserBoolValue.TRUE)
			{
				LikedByYou = true;
			}
		}

		/// <summary>
		/// Adjusts the like counter and flag without looking up or removing any entry in Reactions.
		/// </summary>
		public void DeleteLike()
		{
			LikeAmount--;
			LikedByYou = false;
		}

		/// <summary>
		/// For an unknown ID, this returns false and changes nothing; otherwise it lowers the
		/// counter for the reaction's type, then removes the reaction.
		/// </summary>
		public bool DeleteReaction(int reactionId)
		{
			if (Reactions.ContainsKey(reactionId))
			{
				ReactionData reaction = Reactions[reactionId];
				switch (reaction.Type)
				{
					case ReactionType.LIKE:
						LikeAmount--;
						break;
					case ReactionType.COMMENT:
						CommentAmount--;
						break;
				}

				Reactions.Remove(reactionId);

				return true;
			}

			return false;
		}

		public ReactionData GetReaction(int reactionId)
		{
			if (Reactions.ContainsKey(reactionId))
			{
				return Reactions[reactionId];
			}

			return null;
		}

		public override string ToString()
		{
			// Reactions is argument 0 but is printed last, so the other placeholders start at 1.
			return string.Format("[PostData: ID={1}, User={2}, App={3}, Title={4}, MetaData={5}, PictureURL={6}, Action={7}, CreatedAt={8}, UpdatedAt={9}, LikeAmount={10}, CommentAmount={11}, LikedByYou={12}, CommentedByYou={13}, IsPosted={14}, Reactions={0}]",
			                     Reactions.ToStringKVP(), ID, User, App, Title, MetaData, PictureURL, Action, CreatedAt, UpdatedAt, LikeAmount, CommentAmount, LikedByYou, CommentedByYou, IsPosted);
		}
	}
}
