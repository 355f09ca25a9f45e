using Sticky.Utils.ErrorHandling;
using UnityEngine;

namespace Sticky.Utils.Users {
	/// <summary>
	/// Callbacks that report success along with a list of users or a single user.
	/// </summary>
	public delegate void GetUserListHandler(bool success, System.Collections.Generic.List<IUser> users);
	public delegate void GetUserHandler(bool success, IUser user);
}
