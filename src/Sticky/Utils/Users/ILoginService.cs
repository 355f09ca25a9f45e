/*
 * Defines the login contract: each operation reports its outcome through a callback, subscribers
 * can also listen on the two events, and flags show which operation is running.
 */
using Sticky.Utils.Services;
using SerializableData = Sticky.Utils.Data.SerializableData;

namespace Sticky.Utils.Users
{
	/// <summary>
	/// Shared by the LoggedInEvent and by both AutoLogin and Login, so one handler can serve either
	/// path.
	/// </summary>
	public delegate void LoginCallback (bool success, bool wasSilentLogin, Sticky.Utils.ErrorHandling.RequestError error, IAuthenticationData authenticationData);
	public delegate void LogoutCallback (bool success, Sticky.Utils.ErrorHandling.RequestError error = null);
	
	public interface ILoginService : IService
	{
		event LoginCallback LoggedInEvent;
		event LogoutCallback LoggedOutEvent;
		bool IsLoggedIn { get; }
		bool IsLoggingIn { get; }
		bool IsLoggingOut { get; }
		bool IsAttemptingAutoLogin { get; }
		IAuthenticationData AuthData { get; }
		void AutoLogin (LoginCallback callback);
		void Login (LoginCallback callback);
		void Logout (LogoutCallback callback);
	}
}
