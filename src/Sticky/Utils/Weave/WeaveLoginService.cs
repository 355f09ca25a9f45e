/*
 * Logs users into the Weave backend with a login ID and password and keeps those credentials
 * encrypted in the userData packet for later auto-login. It also sends password reset and logout
 * requests. Login, reset and logout each wrap their request in a callback; on a first failure that
 * callback asks WeaveRequestErrorResolver to resolve the error and retries once with isRetry set.
 * A successful login for a user whose ID differs from the current local data ID goes to
 * WeaveUserDataSwitcher, which may restart the app; the encrypted credentials then travel in its
 * CachedData and are restored by the next instance's constructor.
 */
using System;
using Sticky.Utils.Data;
using UnityEngine;
using Sticky.Utils.Server;
using Sticky.Utils.Users;
using Sticky.Utils.Flow;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.NodeRuntime;

namespace Sticky.Utils.Weave{
	public class WeaveLoginService : LoginServiceBase{
		
		public delegate void ResetPasswordHandler(bool success, RequestError error);
		
		/// <summary>
		/// Storage key for the encrypted login ID, used both in userData and in the container
		/// cached across a user switch.
		/// </summary>
		private const string LOGIN_IDENTIFIER = "ttPhiKx8FPWc0uZgvZFn";
		/// <summary>
		/// Storage key for the encrypted password, used the same way as LOGIN_IDENTIFIER.
		/// </summary>
		private const string PASSWORD = "ztAztzAb1NadzTVnYxb0";
		
		/// <summary>
		/// SALT and KEY are passed to every encrypt and decrypt call, so stored credentials can be
		/// read back only while both stay unchanged.
		/// </summary>
		private const string SALT = "YOUR_SALT_HERE";
		private const string KEY = "YOUR_ENCRYPTION_KEY_HERE";

        /// <summary>
        /// Used as a number of years: a successful login sets the session expiry this many years
        /// after the current UTC time.
        /// </summary>
        private const int timeOut = 10;

		private readonly WeaveRequestErrorResolver weaveRequestErrorResolver;
		private readonly WeaveRequestService weaveRequestService;
		private readonly PopupService popupService;
		private readonly WeaveUserDataSwitcher weaveUserDataSwitcher;

		private readonly string weaveAppID;
		private readonly WeaveConfigurationData configData;
		/// <summary>
		/// Error from the most recent login request response, null after a success; read when the
		/// login dialog closes to report why it ended.
		/// </summary>
		private RequestError lastLoginRequestError;

		//-------------------------------------------
		// CONSTRUCTORS
		//-------------------------------------------

		public WeaveLoginService(WeaveConfigurationData configData, PopupService popupService, GlobalEvents globalEvents, DataPacket userData,
		                         LocalDataManager localDataManager, CoroutineService coroutineService,
		                         bool attemptAutoLoginEvenWithoutCachedUser, float timeOutTime, ConnectionChecker connectionChecker,
								WeaveRequestErrorResolver weaveRequestErrorResolver, WeaveRequestService weaveRequestService,
								WeaveUserDataSwitcher weaveUserDataSwitcher, IAuthenticationData authenticationData = null)
		:base(globalEvents, userData, localDataManager, coroutineService, attemptAutoLoginEvenWithoutCachedUser, timeOutTime, connectionChecker, authenticationData){

			this.popupService = popupService;
			this.configData = configData;

			weaveAppID = configData.WeaveAppID;
			this.weaveRequestErrorResolver = weaveRequestErrorResolver;
			this.weaveRequestService = weaveRequestService;
			this.weaveUserDataSwitcher = weaveUserDataSwitcher;

			// Non-null only after WeaveUserDataSwitcher restarted the app on a user switch. The
			// copied values are already encrypted, so they are stored as-is under the same keys,
			// saved, and the cache is cleared so they are applied once.
			if(this.weaveUserDataSwitcher.CachedData != null)
			{
				//Transfer the login preferences over to the local data
				this.userData.Set(LOGIN_IDENTIFIER, this.weaveUserDataSwitcher.CachedData.GetString(LOGIN_IDENTIFIER, string.Empty));
				this.userData.Set(PASSWORD, this.weaveUserDataSwitcher.CachedData.GetString(PASSWORD, string.Empty));
				this.localDataManager.Save(this.userData);

				//Remove the cached data because it won't be switching data anymore.
				this.weaveUserDataSwitcher.CachedData = null;
			}
		}
		
		//-------------------------------------------
		//  PUBLIC
		//-------------------------------------------
		
		public void InvalidateLogin()
		{
			// Only clears the logged-in flag; no logout request is sent and the stored credentials
			// stay, so a later auto-login can still use them.
			isLoggedIn = false;
		}
		
		public void PerformWeaveLoginRequest(string loginID, string password, bool rememberCredentials, LoginCallback callback)
		{
			// On success the inherited OnLoginCompleted runs before the caller's callback. The
			// caller always receives wasSilentLogin false, while OnLoginCompleted gets
			// IsAttemptingAutoLogin.
			LoginCallback loginCallback = delegate (bool success, bool wasSilentLogin, RequestError error, IAuthenticationData authenticationData) {
				if (success)
				{
					OnLoginCompleted(true, IsAttemptingAutoLogin, null, authenticationData);
				}
				callback(success, false, error, authenticationData);
			};
			
			this.PerformLoginImpl(loginID, password, rememberCredentials, loginCallback, false);
		}
		
		public void ResetPassword(string loginId, ResetPasswordHandler callback)
		{
			this.PerformResetPassword(loginId, callback, false);
		}
		
		/// <summary>
		/// isRetry limits the resolver to one round. A first failure goes to ResolveError; if
		/// resolved, the request is repeated with isRetry true, and that outcome reaches the caller
		/// whatever it is.
		/// </summary>
		private void PerformResetPassword(string loginId, ResetPasswordHandler callback, bool isRetry)
		{
			ResetPasswordHandler resetPasswordHandler = delegate(bool success, RequestError error)
			{
				if(success || isRetry)
				{
					callback(success, error);
				}
				else
				{
					weaveRequestErrorResolver.ResolveError(error, delegate (bool resolveSuccess) {
						if(resolveSuccess)
						{
							PerformResetPassword(loginId, callback, true);
						}
						else
						{
							callback(success, error);
						}
					});
				}
			};
			
			this.PerformResetPasswordRequest(loginId, resetPasswordHandler);
		}

		private void PerformResetPasswordRequest(string loginID, ResetPasswordHandler callback)
		{
			var resetPasswordURLExtension = "password/email";
			var form = new LoggedWWWForm();
			// A login ID that is neither a valid e-mail nor a valid username fails with
			// INVALID_INPUT without sending a request. Since isRetry is false on the first pass,
			// that error still goes to the resolver.
			bool validInput = SetFormDataForUsernameOrEmail(form, loginID);
			if(!validInput)
			{
				callback(false, new RequestError("INVALID_INPUT", string.Empty, string.Empty, null, null));
				return;
			}
			weaveRequestService.PerformRequest(resetPasswordURLExtension, false, delegate (WeaveRequestResult result) 
			{
				this.ProcessResetPasswordResponse(result, callback);
			}, form);
		}
		
		private void ProcessResetPasswordResponse(WeaveRequestResult result, ResetPasswordHandler callback)
		{
			if(result.HttpResponseCode == HTTPResponseCodes.OK)
			{
				callback(true, null);
			}
			else
			{
				// A non-OK status without an attached error is still reported as success; only
				// result.Error makes the reset fail.
				callback(result.Error == null, result.Error);
			}
		}
		
		private string RemoveTrailingParameters(string url)
		{
			var index = url.IndexOf('&');
			if(index != -1)
			{
				url = url.Substring(0, index);
			}
			return url;
		}
		
		//-------------------------------------------
		//  OVERRIDED PRIVATE
		//-------------------------------------------

		protected override void AttemptAutoLogin(LoginCallback callback)
		{
			// Both keys must be present and hold non-empty encrypted strings. Otherwise the
			// callback reports NOT_FOUND as a silent-login failure, with no request made.
			if(userData.ContainsKey(LOGIN_IDENTIFIER) && !string.IsNullOrEmpty(userData.GetString(LOGIN_IDENTIFIER, string.Empty)) && 
				userData.ContainsKey(PASSWORD) && !string.IsNullOrEmpty(userData.GetString(PASSWORD, string.Empty)))
			{
				// rememberCredentials is true here, so a successful auto-login writes the same
				// credentials back into userData.
				PerformLoginImpl(GetStoredLoginName(userData), GetStoredPassword(userData), true, callback, false);
			}
			else
			{
				callback(false, true, new RequestError("NOT_FOUND", string.Empty, string.Empty, null, null), null);
			}
		}

		protected override void PerformLogin(LoginCallback callback)
		{
			// Cleared so that closing the dialog without any login request reports USER_CANCELLED.
			// If a request ran while the dialog was open, its last error (null after success) is
			// reported instead.
			lastLoginRequestError = null;
			popupService.ShowDialog("WEAVE_LOGIN", delegate(LayerActivator layer) {
				RequestError requestError = lastLoginRequestError != null ? lastLoginRequestError : new RequestError("USER_CANCELLED", string.Empty, string.Empty, null, null);
				// The outcome comes from isLoggedIn and authData as they stand when the dialog
				// closes, not from any single request.
				callback(isLoggedIn, false, requestError, authData);
			}, "ANY", true, true);
		}
		
		protected override void PerformLogout(LogoutCallback callback)
		{
			this.PerformLogoutImpl(callback, false);
		}
		
		//-------------------------------------------
		//  PRIVATE
		//-------------------------------------------
		
		private void PerformLoginImpl(string loginID, string password, bool rememberCredentials, LoginCallback callback, bool isRetry)
		{
			// Test switch from the configuration: it fails at once with configData.LoginError as
			// the error type, before validation or any request, and never reaches the resolver.
			if (configData.ShouldLoginFail)
			{
				callback(false, IsAttemptingAutoLogin, new RequestError(configData.LoginError, "Test configuration set to fail in WeaveConfigData.", string.Empty, null, null), null);
				return;
			}

			LoginCallback loginCallback = delegate (bool success, bool wasSilentLogin, RequestError error, IAuthenticationData authenticationData) {
				// A successful login for a different user than the one whose local data is active
				// triggers a data switch; for example, DataID "17" against user ID "42". The
				// credentials are encrypted into a separate container so they survive a restart.
				if (success && localDataManager.DataID != authenticationData.User.ID)
				{
					var dataToCache = new DataContainer();
					this.SetStoredLoginIdentifier(loginID, dataToCache);
					this.SetStoredPassword(password, dataToCache);
					var switchUserDataAndRestartAppIfRequired = this.weaveUserDataSwitcher.SwitchUserDataAndRestartAppIfRequired(authenticationData, dataToCache);
                    // When the switcher restarts the app, the callback is never invoked and the
                    // restarted service's constructor restores the cached credentials. If no
                    // restart was needed, login continues below.
                    if (switchUserDataAndRestartAppIfRequired)
					{
						return;
					}
                }
				if (success)
			    {
			        // Credentials are saved only after a successful response, so a failed login
			        // never overwrites previously stored ones.
			        if (rememberCredentials)
			        {
			            SetStoredLoginIdentifier(loginID, userData);
			            SetStoredPassword(password, userData);
			            localDataManager.Save(userData);
			        }
			    }
			    // AUTHENTICATION_FAILED goes straight to the caller, since a retry would resend
			    // the same credentials; other first failures get one resolve-and-retry. On success
			    // the error is not read.
			    if (success || isRetry || error.ErrorType == "AUTHENTICATION_FAILED")
			    {
			        callback(success, IsAttemptingAutoLogin, error, authenticationData);
			    }
			    else
			    {
			        weaveRequestErrorResolver.ResolveError(error, delegate(bool resolveSuccess)
			        {
			            if (resolveSuccess)
			            {
			                PerformLoginImpl(loginID, password, rememberCredentials, callback, true);
			            }
			            else
			            {
			                callback(success, IsAttemptingAutoLogin, error, authenticationData);
			            }
			        });
			    }
			};
			
			this.PerformLoginRequest(loginID, password, loginCallback);
		}
		
		/// <summary>
		/// E-mail is tested first, so "a@b" goes into the email field and "player_1" into username.
		/// The method returns false and leaves the form untouched when neither fits.
		/// </summary>
		private bool SetFormDataForUsernameOrEmail(LoggedWWWForm form, string loginID)
		{
			if(WeaveInputValidation.IsValidEmail(loginID))
			{
				form.AddField("email", loginID);
				return true;
			}
			else if(WeaveInputValidation.IsValidUsername(loginID))
			{
				form.AddField("username", loginID);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Returns null when the key is absent; AttemptAutoLogin calls this only after confirming
		/// both keys exist.
		/// </summary>
		private string GetStoredLoginName(IDataContainer dataContainer)
		{
			if(!dataContainer.ContainsKey(LOGIN_IDENTIFIER))
			{
				return null;
			}
			return RijndaelManagedEncryption.DecryptRijndael(dataContainer.GetString(LOGIN_IDENTIFIER, string.Empty), SALT, KEY);
		}
		
		private void SetStoredLoginIdentifier(string loginIdentifier, IDataContainer dataContainer)
		{
			dataContainer.Set(LOGIN_IDENTIFIER, RijndaelManagedEncryption.EncryptRijndael(loginIdentifier, SALT, KEY));
		}
		
		private string GetStoredPassword(IDataContainer dataContainer)
		{
			if(!dataContainer.ContainsKey(PASSWORD))
			{
				return null;
			}
			return RijndaelManagedEncryption.DecryptRijndael(dataContainer.GetString(PASSWORD, string.Empty), SALT, KEY);
		}
		
		private void SetStoredPassword(string password, IDataContainer dataContainer)
		{
			dataContainer.Set(PASSWORD, RijndaelManagedEncryption.EncryptRijndael(password, SALT, KEY));
		}
		
		private void PerformLoginRequest(string loginID, string password, LoginCallback callback)
		{
			var form = new LoggedWWWForm();
			bool validInput = SetFormDataForUsernameOrEmail(form, loginID);
			if(!validInput)
			{
				// Invalid input skips the wrapper below, so lastLoginRequestError is not updated
				// for it.
				callback(false, IsAttemptingAutoLogin, new RequestError("INVALID_INPUT", string.Empty, string.Empty, null, null), null);
				return;
			}
			form.AddField("app_id", weaveAppID);
			form.AddField("password", password);
			
			weaveRequestService.PerformRequest("auth/login", false, delegate (WeaveRequestResult result) {
				
				// Records every response's error (null after success) before forwarding;
				// PerformLogin reads this value when its dialog closes.
				LoginCallback loginCallback = delegate (bool success, bool wasSilentLogin, RequestError error, IAuthenticationData authenticationData) {
					lastLoginRequestError = error;
					callback(success, IsAttemptingAutoLogin, error, authenticationData);
				};
				
				this.ProcessLoginRequestResult(result, loginCallback);
			}, form);
		}
		
		/// <summary>
		/// Succeeds only when result.Error is null and the JSON has data.session_id, data.user.id
		/// and data.user.username. Any missing field ends in INVALID_DATA; the earlier checks log
		/// which field was missing, except for id.
		/// </summary>
		private void ProcessLoginRequestResult(WeaveRequestResult result, LoginCallback callback)
		{
			//Check error state.
			if (result.Error != null)
			{
				callback(false, IsAttemptingAutoLogin, result.Error, null);
				return;
			}
			
			
			//Deserialize the JSON response.
			var xmlData = DataContainerJSONSerializer.Deserialize(result.ResponseText);
			
			
			//if this fails, it could be that the result has no data.
			if(!xmlData.ContainsKey("data"))
			{
				Logger.LogError("[Social]", this, "data not found", null);
				callback(false, IsAttemptingAutoLogin, new RequestError("INVALID_DATA", result), null);
				return;
			}
			if(!xmlData.GetDataContainer("data").ContainsKey("session_id"))
			{
				Logger.LogError("[Social]", this, "session_id not found", null);
			}
			if(!xmlData.GetDataContainer("data").ContainsKey("user"))
			{
				Logger.LogError("[Social]", this, "user not found", null);
			}
			if(!xmlData.GetDataContainer("data").GetDataContainer("user").ContainsKey("username"))
			{
				Logger.LogError("[Social]", this, "username not found", null);
			}
			if(!xmlData.ContainsKey("data") ||
			   !xmlData.GetDataContainer("data").ContainsKey("session_id") ||
			   !xmlData.GetDataContainer("data").ContainsKey("user") ||
			   !xmlData.GetDataContainer("data").GetDataContainer("user").ContainsKey("id") ||
			   !xmlData.GetDataContainer("data").GetDataContainer("user").ContainsKey("username"))
			{
				Logger.LogError("[Social]", this, "data invalid", null);
				callback(false, IsAttemptingAutoLogin, new RequestError("INVALID_DATA", result), null);
				return;
			}
			
			
			//parse user and token data from the response
			var data = xmlData.GetDataContainer("data");
			// The numeric id is read with a default of -1 and turned into a string; for example,
			// 12345 becomes "12345". PerformLoginImpl compares that string with
			// localDataManager.DataID.
			var rawUserId = data.GetDataContainer("user").GetInt("id", -1);
			var userId = rawUserId.ToString();
			var userName = data.GetDataContainer("user").GetString("username", string.Empty);
			var picture = data.GetDataContainer("user").GetString("picture", string.Empty);
			var sessionId = data.GetString("session_id", string.Empty);
			var expires = DateTime.UtcNow.AddYears(timeOut);


			//create values for return callback
			var user = new User(userId, userName, string.Empty, "u", picture, string.Empty, -1, 
			                    UserBoolValue.TRUE, UserBoolValue.FALSE, UserBoolValue.UNKNOWN, null, true);
			var authData = new AuthenticationData(user, sessionId, expires);
			callback(true, IsAttemptingAutoLogin, null, authData);
		}
		
		private void PerformLogoutImpl(LogoutCallback callback, bool isRetry)
		{
			// A successful logout removes both stored credentials and saves, so the next
			// AttemptAutoLogin finds no keys and reports NOT_FOUND; a failed logout leaves them in
			// place.
			LogoutCallback logoutCallback = delegate (bool success, RequestError error) {
				if(success)
				{
					userData.RemoveKey(LOGIN_IDENTIFIER);
					userData.RemoveKey(PASSWORD);
					localDataManager.Save(userData);
				}
				if(success || isRetry)
				{
					callback(success, error);
				}
				else
				{
					weaveRequestErrorResolver.ResolveError(error, delegate (bool resolveSuccess) {
						if(resolveSuccess)
						{
							this.PerformLogoutImpl(callback, true);
						}
						else
						{
							callback(success, error);
						}
					});
				}
			};
			
			this.PerformLogoutRequest(logoutCallback);
		}
		
		private void PerformLogoutRequest(LogoutCallback callback)
		{
			var form = new LoggedWWWForm();
			form.AddField("app_id", weaveAppID);
			
			weaveRequestService.PerformRequest("auth/logout", false, delegate (WeaveRequestResult result) {
				// Only result.Error decides the outcome; unlike password reset, the HTTP status is
				// not checked here.
				if (result.Error != null)
				{
					callback(false, result.Error);
				}
				else
				{
					callback(true, null);
				}
			}, form);
		}
	}
}
