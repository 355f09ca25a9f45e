using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Server;

namespace Sticky.Utils.Users
{
	/// <summary>
	/// Keeps the login state and raises the login events; a subclass logs in and out through its
	/// backend. A login given at construction (authenticationData) counts as logged in from the start.
	/// A successful login raises LoggedInEvent once, however many paths report it.
	/// </summary>
	public abstract class LoginServiceBase : ILoginService
	{
		public event LoginCallback LoggedInEvent = delegate { };
		public event LogoutCallback LoggedOutEvent = delegate { };

		protected readonly GlobalEvents globalEvents;
		protected readonly DataPacket userData;
		protected readonly LocalDataManager localDataManager;
		protected readonly CoroutineService coroutineService;
		protected readonly ConnectionChecker connectionChecker;
		protected readonly bool attemptAutoLoginEvenWithoutCachedUser;
		protected readonly float timeOutTime;

		protected bool isLoggedIn;
		protected IAuthenticationData authData;

		protected LoginServiceBase(GlobalEvents globalEvents, DataPacket userData, LocalDataManager localDataManager, CoroutineService coroutineService, bool attemptAutoLoginEvenWithoutCachedUser, float timeOutTime, ConnectionChecker connectionChecker, IAuthenticationData authenticationData = null)
		{
			this.globalEvents = globalEvents;
			this.userData = userData;
			this.localDataManager = localDataManager;
			this.coroutineService = coroutineService;
			this.attemptAutoLoginEvenWithoutCachedUser = attemptAutoLoginEvenWithoutCachedUser;
			this.timeOutTime = timeOutTime;
			this.connectionChecker = connectionChecker;
			authData = authenticationData;
			isLoggedIn = authenticationData != null;
		}

		public bool IsLoggedIn { get { return isLoggedIn; } }
		public bool IsLoggingIn { get; private set; }
		public bool IsLoggingOut { get; private set; }
		public bool IsAttemptingAutoLogin { get; private set; }
		public IAuthenticationData AuthData { get { return authData; } }

		/// <summary>
		/// Logs in silently, with what the subclass keeps (stored credentials); already logged in
		/// answers at once.
		/// </summary>
		public void AutoLogin(LoginCallback callback)
		{
			if (isLoggedIn)
			{
				callback(true, true, null, authData);
				return;
			}
			IsAttemptingAutoLogin = true;
			AttemptAutoLogin((success, wasSilentLogin, error, authenticationData) =>
			{
				OnLoginCompleted(success, true, error, authenticationData);
				IsAttemptingAutoLogin = false;
				callback(success, true, error, authenticationData);
			});
		}

		public void Login(LoginCallback callback)
		{
			IsLoggingIn = true;
			PerformLogin((success, wasSilentLogin, error, authenticationData) =>
			{
				OnLoginCompleted(success, wasSilentLogin, error, authenticationData);
				IsLoggingIn = false;
				callback(success, wasSilentLogin, error, authenticationData);
			});
		}

		public void Logout(LogoutCallback callback)
		{
			IsLoggingOut = true;
			PerformLogout((success, error) =>
			{
				if (success)
				{
					isLoggedIn = false;
					authData = null;
				}
				IsLoggingOut = false;
				LoggedOutEvent(success, error);
				callback(success, error);
			});
		}

		/// <summary>
		/// Records the outcome of a login and raises LoggedInEvent, unless this login was recorded
		/// already.
		/// </summary>
		protected void OnLoginCompleted(bool success, bool wasSilentLogin, RequestError error, IAuthenticationData authenticationData)
		{
			if (success && isLoggedIn && authData == authenticationData)
			{
				return;
			}
			if (success)
			{
				isLoggedIn = true;
				authData = authenticationData;
			}
			LoggedInEvent(success, wasSilentLogin, error, authenticationData);
		}

		protected abstract void AttemptAutoLogin(LoginCallback callback);

		protected abstract void PerformLogin(LoginCallback callback);

		protected abstract void PerformLogout(LogoutCallback callback);
	}
}
