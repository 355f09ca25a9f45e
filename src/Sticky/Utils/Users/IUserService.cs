/*
 * Declares the user service. It pairs asynchronous lookups of the current user, any user by ID and
 * playing friends with synchronous GetCached reads that take no callback. It also exposes the
 * login service, friend invites, a create-or-update entry point and a save call.
 */
using System.Collections.Generic;
using SerializableData = Sticky.Utils.Data.SerializableData;

using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Logger = Sticky.Utils.Logger;
using UnityEngine;

using Sticky.Utils.Services;

namespace Sticky.Utils.Users
{
	public delegate void InviteFriendsHandler (bool success, List<string> invitedFriends);

	public interface IUserService : IService
	{
		ILoginService LoginService { get; }

		/// <summary>
		/// Each asynchronous getter takes an ignoreCache flag that defaults to false.
		/// </summary>
		void GetCurrentUser (GetUserHandler callback, bool ignoreCache = false);
		IUser GetCachedCurrentUser ();
		void GetUser (string userID, GetUserHandler callback, bool ignoreCache = false);
		IUser GetCachedUser (string userID);
		void GetPlayingFriends (GetUserListHandler callback, bool ignoreCache = false);
		List<IUser> GetCachedPlayingFriends ();
		void InviteFriends (InviteFriendsHandler callback);

		/// <summary>
		/// Only userID is required. The defaults are empty strings, -1 for birthYear, UNKNOWN for
		/// the three flags and a null image.
		/// </summary>
		IUser UpdateOrCreateUser (string userID,
		                          string firstName = "",
		                          string avatarURL = "",
		                          string lastName = "",
		                          string gender = "",
		                          string email = "",
		                          int birthYear = -1, 
		                          UserBoolValue isYou = UserBoolValue.UNKNOWN, 
		                          UserBoolValue isFriend = UserBoolValue.UNKNOWN,
		                          UserBoolValue isBlocked = UserBoolValue.UNKNOWN,
		                          Texture2D image = null);
		                          
		void Save ();
	}
}
