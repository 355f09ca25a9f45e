using System.Collections.Generic;
using Sticky.Utils.Data;
using UnityEngine;

namespace Sticky.Utils.Users
{
	/// <summary>
	/// Keeps one copy of each user met (in the userData packet, written by Save) and the current
	/// user; a subclass fetches users from its backend. Friends and invitations need a social
	/// platform, which is not here: the friends are the cached users marked as friends, and no
	/// invitation goes.
	/// </summary>
	public abstract class UserServiceBase : IUserService
	{
		protected readonly GlobalEvents globalEvents;
		protected readonly DataPacket userData;
		protected readonly LocalDataManager localDataManager;
		protected IUser currentUser;

		private readonly Dictionary<string, IUser> users = new Dictionary<string, IUser>();

		protected UserServiceBase(GlobalEvents globalEvents, DataPacket userData, LocalDataManager localDataManager)
		{
			this.globalEvents = globalEvents;
			this.userData = userData;
			this.localDataManager = localDataManager;
			DataContainer saved = userData.GetDataContainer("users", null, true);
			foreach (string id in saved.GetKeys())
			{
				users[id] = new User(saved.GetDataContainer(id));
			}
		}

		public abstract ILoginService LoginService { get; }

		public void GetCurrentUser(GetUserHandler callback, bool ignoreCache = false)
		{
			if (currentUser != null && !ignoreCache)
			{
				callback(true, currentUser);
				return;
			}
			PerformGetCurrentUser(callback);
		}

		public IUser GetCachedCurrentUser()
		{
			return currentUser;
		}

		public void GetUser(string userID, GetUserHandler callback, bool ignoreCache = false)
		{
			IUser user = GetCachedUser(userID);
			if (user != null && !ignoreCache)
			{
				callback(true, user);
				return;
			}
			PerformGetUser(userID, callback);
		}

		public IUser GetCachedUser(string userID)
		{
			IUser user;
			users.TryGetValue(userID, out user);
			return user;
		}

		public IUser[] GetCachedUsers()
		{
			return new List<IUser>(users.Values).ToArray();
		}

		public IUser GetCachedUserByName(string name)
		{
			return new List<IUser>(users.Values).Find(user => user.FirstName == name);
		}

		public IUser GetCachedUserByEmail(string email)
		{
			return new List<IUser>(users.Values).Find(user => user.Email == email);
		}

		public void GetPlayingFriends(GetUserListHandler callback, bool ignoreCache = false)
		{
			callback(true, GetCachedPlayingFriends());
		}

		public List<IUser> GetCachedPlayingFriends()
		{
			return new List<IUser>(users.Values).FindAll(user => user.IsFriend == UserBoolValue.TRUE);
		}

		public void InviteFriends(InviteFriendsHandler callback)
		{
			callback(false, new List<string>());
		}

		/// <summary>
		/// The cached user takes what is known of the given values (see User.Aggregate).
		/// </summary>
		public IUser UpdateOrCreateUser(string userID, string firstName = "", string avatarURL = "", string lastName = "", string gender = "", string email = "", int birthYear = -1, UserBoolValue isYou = UserBoolValue.UNKNOWN, UserBoolValue isFriend = UserBoolValue.UNKNOWN, UserBoolValue isBlocked = UserBoolValue.UNKNOWN, Texture2D image = null)
		{
			return CacheUser(new User(userID, firstName, lastName, gender, avatarURL, email, birthYear, isYou, isFriend, isBlocked, image, false), false);
		}

		public void Save()
		{
			DataContainer saved = userData.GetDataContainer("users", null, true);
			foreach (IUser user in users.Values)
			{
				user.Save(saved.GetDataContainer(user.ID, null, true));
			}
			localDataManager.Save(userData);
		}

		/// <summary>
		/// The one copy of the user, updated from this one; with isCurrentUser it becomes the current
		/// user.
		/// </summary>
		protected IUser CacheUser(IUser user, bool isCurrentUser)
		{
			IUser cached = GetCachedUser(user.ID);
			if (cached == null)
			{
				cached = user;
				users[user.ID] = user;
			}
			else if (cached != user)
			{
				cached.Aggregate(user);
			}
			if (isCurrentUser)
			{
				currentUser = cached;
			}
			return cached;
		}

		protected abstract void PerformGetUser(string userId, GetUserHandler callback);

		protected abstract void PerformGetCurrentUser(GetUserHandler callback);
	}
}
