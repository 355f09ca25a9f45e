using UnityEngine;
using Sticky.Utils.Serialization;
using System;

namespace Sticky.Utils.Users {
	/// <summary>
	/// An authenticated user with an access token and the token's expiration time.
	/// </summary>
	public interface IAuthenticationData {
		IUser User { get; }

		string AccessToken { get; }

		DateTime AccessTokenExpirationTime { get; }
	}
}
