/*
 * Extends the shared user service with Weave requests: fetching a profile by id, counting a user's
 * active apps, and updating the logged-in user's own profile. Each request uses the same retry
 * pattern. A first failure goes to WeaveRequestErrorResolver, and a successful resolution repeats
 * the request once with isRetry set. Parsed profiles are stored through the base class's
 * UpdateOrCreateUser. The user reported by the login service is cached at construction and on each
 * later successful login. Active app counts are kept per user, so repeat lookups answer without a
 * request.
 */
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Users;
using Sticky.Utils.Data;
using System.Collections.Generic;

namespace Sticky.Utils.Weave
{ 
	public class WeaveUserService : UserServiceBase
	{
		public WeaveUserService(
			WeaveLoginService loginService,
			WeaveRequestErrorResolver weaveRequestErrorResolver,
			WeaveRequestService weaveRequestService,
			GlobalEvents globalEvents,
			DataPacket userData,
			LocalDataManager localDataManager) : base(globalEvents, userData, localDataManager)
		{
			this.loginService = loginService;
			this.weaveRequestErrorResolver = weaveRequestErrorResolver;
			this.weaveRequestService = weaveRequestService;

			// A login that already finished before construction is handled here by caching its
			// user directly, before subscribing for later logins.
			if (loginService.IsLoggedIn)
			{
				OnLoggedInEvent(true, true, null, loginService.AuthData);
			}

			loginService.LoggedInEvent += OnLoggedInEvent;
		}

		public override ILoginService LoginService { get { return loginService; } }

		private const int timeOut = 10;
		private WeaveLoginService loginService;
		private WeaveRequestErrorResolver weaveRequestErrorResolver;
		private WeaveRequestService weaveRequestService;
		/// <summary>
		/// Only successful lookups are stored, keyed by the IUser instance. Nothing in this class
		/// removes or refreshes an entry.
		/// </summary>
		private Dictionary<IUser, int> activeAppsPerUser = new Dictionary<IUser, int>();

		public void UpdateWeaveUserProfile(string username, string avatarURL, UpdateWeaveUserProfileHandler callback)
		{
			// On success, the returned user is written again through UpdateOrCreateUser with its
			// ID, first name and avatar before the caller is told.
			UpdateWeaveUserProfileHandler newCallback = delegate(bool success, RequestError error, IUser user)
			{
				if (success)
				{
					UpdateOrCreateUser(user.ID, user.FirstName, user.AvatarURL);
				}

				callback(success, error, user);
			};

			PeformUpdateWeaveUserProfileImpl(username, avatarURL, newCallback, false);
		}
	
		public void RetrieveActiveAppsForUser(IUser user, RetrieveActiveAppsForUserHandler callback)
		{
			// A cached count is returned synchronously with a null error and no request.
			if (activeAppsPerUser.ContainsKey(user))
			{
				callback(true, null, user, activeAppsPerUser[user]);
				return;
			}

			RetrieveActiveAppsForUserHandler newCallback = delegate(bool success, RequestError error, IUser callbackUser, int activeApps)
			{
				if (success)
				{
					activeAppsPerUser.SetOrCreate(callbackUser, activeApps);
				}

				callback(success, error, callbackUser, activeApps);
			};

			PerformRetrieveActiveAppsForUser(user, newCallback, false);	
		}

		/// <summary>
		/// Failed logins are ignored; a successful one caches the authenticated user.
		/// </summary>
		private void OnLoggedInEvent(bool success, bool wasSilentLogin, Error error, IAuthenticationData authenticationData)
		{
			if (success)
			{
				CacheUser(authenticationData.User, true);
			}
		}

		protected override void PerformGetUser(string userId, GetUserHandler callback)
		{
			PerformGetUserImpl(userId, callback, false);
		}

		private void PerformGetUserImpl(string userId, GetUserHandler callback, bool isRetry)
		{
			// GetUserHandler has no error argument, so the RequestError is used only for
			// resolution and is dropped before the caller sees the result.
			GetUserRequestHandler newCallback = delegate(bool success, RequestError error, IUser callbackUser)
			{
				if (success || isRetry)
				{
					callback(success, callbackUser);
				}
				else
				{
					weaveRequestErrorResolver.ResolveError(error, delegate(bool resolveSuccess)
						{
							if (resolveSuccess)
							{
								PerformGetUserImpl(userId, callback, true);
							}
							else
							{
								callback(success, callbackUser);
							}
						});
				}
			};

			PerformGetUserRequest(userId, newCallback);
		}

		private void PerformGetUserRequest(string userId, GetUserRequestHandler callback)
		{
			weaveRequestService.PerformRequest("users/" + userId + "/profile", false, delegate(WeaveRequestResult result)
				{
					if (result.Error != null)
					{
						callback(false, result.Error, null);

						return;
					}
					
					DataContainer responseJSON = DataContainerJSONSerializer.Deserialize(result.ResponseText);
					
					// This parser also checks for a null deserialization result before looking for
					// data.
					if (responseJSON == null || !responseJSON.ContainsKey("data"))
					{
						Logger.LogError("[Social]", this, "data not found");
						callback(false, new RequestError("INVALID_DATA", result), null);
						
						return;
					}
					
					DataContainer data = responseJSON.GetDataContainer("data");
					// id is read as a number and turned into text, so a missing id gives "-1".
					string id = data.GetInt("id", -1).ToString();
					string username = data.GetString("username", string.Empty);
					string avatarURL = data.GetString("picture", string.Empty);
					IUser user = UpdateOrCreateUser(id, username, avatarURL);														
					
					callback(true, null, user);
				});
		}

		protected override void PerformGetCurrentUser(GetUserHandler callback)
		{
			// No request is made. When logged in, the base class's cached currentUser is returned;
			// otherwise the call fails.
			if (!loginService.IsLoggedIn)
			{
				callback(false, null);

				return;
			}

			callback(true, currentUser);
		}

		private void PerformRetrieveActiveAppsForUser(IUser user, RetrieveActiveAppsForUserHandler callback, bool isRetry)
		{
			// Callbacks get the requested user instead of callbackUser because the request reports
			// a null user on every failure. This also keys the cache in RetrieveActiveAppsForUser
			// on the caller's instance.
			RetrieveActiveAppsForUserHandler newCallback = delegate(bool success, RequestError error, IUser callbackUser, int activeApps)
			{
				if (success || isRetry)
				{
					callback(success, error, user, activeApps);
				}
				else
				{
					weaveRequestErrorResolver.ResolveError(error, delegate(bool resolveSuccess)
						{
							if (resolveSuccess)
							{
								PerformRetrieveActiveAppsForUser(user, callback, true);
							}
							else
							{
								callback(success, error, user, activeApps);
							}
						});
				}
			};

			PerformRetrieveActiveAppsForUserRequest(user, newCallback);
		}

		private void PerformRetrieveActiveAppsForUserRequest(IUser user, RetrieveActiveAppsForUserHandler callback)
		{
			weaveRequestService.PerformRequest("users/" + user.ID + "/apps/active", true, delegate(WeaveRequestResult result)
				{
					if (result.Error != null)
					{
						callback(false, result.Error, null, 0);

						return;
					}

					DataContainer responseJSON = DataContainerJSONSerializer.Deserialize(result.ResponseText);
					
					// The count sits at the top level as active_apps, not under data.
					if (!responseJSON.ContainsKey("active_apps"))
					{
						Logger.LogError("[Social]", this, "data not found");
						callback(false, new RequestError("INVALID_DATA", result), null, 0);

						return;
					}
					
					int activeApps = responseJSON.GetInt("active_apps", 0);														

					callback(true, null, user, activeApps);
				});
		}

		private void PeformUpdateWeaveUserProfileImpl(string username, string avatarURL, UpdateWeaveUserProfileHandler callback, bool isRetry)
		{
			UpdateWeaveUserProfileHandler newCallback = delegate(bool success, RequestError error, IUser user)
			{
				if (success || isRetry)
				{
					callback(success, error, user);
				}
				else
				{
					weaveRequestErrorResolver.ResolveError(error, delegate(bool resolveSuccess)
						{
							if (resolveSuccess)
							{
								PeformUpdateWeaveUserProfileImpl(username, avatarURL, callback, true);
							}
							else
							{
								callback(success, error, user);
							}
						});
				}
			};

			PeformUpdateWeaveUserProfileRequest(username, avatarURL, newCallback);
		}

		private void PeformUpdateWeaveUserProfileRequest(string username, string avatarURL, UpdateWeaveUserProfileHandler callback)
		{
			LoggedWWWForm form = new LoggedWWWForm();
			form.AddField("username", username);
			form.AddField("picture", avatarURL);

			weaveRequestService.PerformRequest("users/me/profile", false, delegate(WeaveRequestResult result)
				{
					UpdateWeaveUserProfileHandler newCallback = delegate(bool success, RequestError error, IUser user)
					{
						callback(success, error, user);
					};

					ProcessUpdateWeaveUserProfileRequesResult(result, newCallback);
				}, form);
		}

		private void ProcessUpdateWeaveUserProfileRequesResult(WeaveRequestResult result, UpdateWeaveUserProfileHandler callback)
		{
			if (result.Error != null)
			{
				callback(false, result.Error, null);
				
				return;
			}
			
			DataContainer responseJSON = DataContainerJSONSerializer.Deserialize(result.ResponseText);
			
			if (!responseJSON.ContainsKey("data"))
			{
				Logger.LogError("[Social]", this, "data not found");
				callback(false, new RequestError("INVALID_DATA", result), null);
				
				return;
			}

			// Each missing field is logged separately first. A reply lacking both id and picture
			// logs two lines before the combined check rejects it.
			if (!responseJSON.GetDataContainer("data").ContainsKey("id"))
			{
				Logger.LogError("[Social]", this, "id not found");
			}

			if (!responseJSON.GetDataContainer("data").ContainsKey("picture"))
			{
				Logger.LogError("[Social]", this, "picture not found");
			}

			if (!responseJSON.GetDataContainer("data").ContainsKey("username"))
			{
				Logger.LogError("[Social]", this, "username not found");
			}

			// If any one of id, picture or username is missing, the update fails with
			// INVALID_DATA.
			if (!responseJSON.ContainsKey("data") || !responseJSON.GetDataContainer("data").ContainsKey("id") || !responseJSON.GetDataContainer("data").ContainsKey("picture") || !responseJSON.GetDataContainer("data").ContainsKey("username"))
			{
				Logger.LogError("[Social]", this, "data invalid");
				callback(false, new RequestError("INVALID_DATA", result), null);
				
				return;
			}
	
			DataContainer data = responseJSON.GetDataContainer("data");
			string id = data.GetInt("id", -1).ToString();
			string avatarURL = data.GetString("picture", string.Empty);
			string newUsername = data.GetString("username", string.Empty);
			IUser user = UpdateOrCreateUser(id, newUsername, avatarURL, string.Empty, string.Empty, string.Empty, -1, UserBoolValue.TRUE, UserBoolValue.FALSE, UserBoolValue.UNKNOWN, null);
		
			callback(true, null, user);
		}

		public delegate void GetUserRequestHandler(bool success, RequestError error, IUser user);
		public delegate void RetrieveActiveAppsForUserHandler(bool success, RequestError error, IUser user, int activeApps);
		public delegate void UpdateWeaveUserProfileHandler(bool success, RequestError error, IUser user);
	}
}
