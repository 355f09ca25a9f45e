/*
 * Holds one reaction on a post and converts it to and from an IDataContainer. The container
 * constructor reads the keys that Save writes, with Type stored as its int value and times stored
 * as Unix timestamps. PostData.AddReaction calls Aggregate when a reaction with the same ID is
 * already stored.
 */
using System;
using Sticky.Utils.Data;
using Sticky.Utils.Users;

namespace Sticky.Utils.Weave
{
	public class ReactionData
	{
		public ReactionData(int iD, IUser user, int post_ID, ReactionType type, string body, DateTime createdAtUTC,
			DateTime updatedAtUTC)
		{
			ID = iD;
			User = user;
			Post_ID = post_ID;
			Type = type;
			Body = body;
			CreatedAtUTC = createdAtUTC;
			UpdatedAtUTC = updatedAtUTC;
		}

		public ReactionData(IDataContainer dataContainer, IUserService userService)
		{
			ID = dataContainer.GetInt("id");
			// Only the user id is read, so the other user values are filled with empty strings,
			// -1, UNKNOWN flags and null.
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
			Post_ID = dataContainer.GetInt("postId");
			// Save writes Type as its int value, so this cast restores it.
			Type = (ReactionType) dataContainer.GetInt("type");
			Body = dataContainer.GetString("body");
			CreatedAtUTC = dataContainer.GetDouble("createdAt").UnixTimeStampToDateTime();
			UpdatedAtUTC = dataContainer.GetDouble("updatedAt").UnixTimeStampToDateTime();
		}

		public int ID { get; private set; }

		public IUser User { get; private set; }

		public int Post_ID {get; private set;}

		public ReactionType Type {get; private set;}

		public string Body {get; private set;}

		public DateTime CreatedAtUTC {get; private set;}

		public DateTime UpdatedAtUTC {get; private set;}

		public void Save(IDataContainer dataContainer)
		{
			dataContainer.Set("id", ID);
			dataContainer.Set("userId", User.ID);
			dataContainer.Set("postId", Post_ID);
			dataContainer.Set("type", (int) Type);
			dataContainer.Set("body", Body);
			dataContainer.Set("createdAt", CreatedAtUTC.DateTimeToUnixTimeStamp());
			dataContainer.Set("updatedAt", UpdatedAtUTC.DateTimeToUnixTimeStamp());
		}

		/// <summary>
		/// Copies every value except ID, which stays as the key this reaction is stored under in
		/// PostData.Reactions.
		/// </summary>
		public void Aggregate(ReactionData reaction)
		{
			User = reaction.User;
			Post_ID = reaction.Post_ID;
			Type = reaction.Type;
			Body = reaction.Body;
			CreatedAtUTC = reaction.CreatedAtUTC;
			UpdatedAtUTC = reaction.UpdatedAtUTC;
		}

		public override string ToString()
		{
			return string.Format("[ReactionData: ID={0}, User={1}, Post_ID={2}, Type={3}, Body={4}, CreatedAtUTC={5}, UpdatedAtUTC={6}]", 
			                     ID, User, Post_ID, Type, Body, CreatedAtUTC, UpdatedAtUTC);
		}
	}
}
