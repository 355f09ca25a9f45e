using System;

namespace Sticky.Utils.Users
{
	/// <summary>
	/// A login: the user and the session token that stands for him until it expires.
	/// </summary>
	public class AuthenticationData : IAuthenticationData
	{
		public IUser User { get; private set; }
		public string AccessToken { get; private set; }
		public DateTime AccessTokenExpirationTime { get; private set; }

		public AuthenticationData(IUser user, string accessToken, DateTime accessTokenExpirationTime)
		{
			User = user;
			AccessToken = accessToken;
			AccessTokenExpirationTime = accessTokenExpirationTime;
		}
	}
}
