using System;
using System.Collections;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Users;
using UnityEngine;

namespace Sticky.Utils.Server
{
	/// <summary>
	/// Tells whether the server can be reached: a request that needs a login fails without one
	/// (NOT_LOGGED_IN); otherwise the ping server is pinged, and no answer within the time-out means
	/// NO_INTERNET_CONNECTION.
	/// </summary>
	public class ConnectionChecker
	{
		private readonly CoroutineService coroutineService;
		private readonly IPingServer pingServer;
		private readonly ILoginService loginService;
		private readonly float timeOutTime;

		public ConnectionChecker(CoroutineService coroutineService, IPingServer pingServer, ILoginService loginService, float timeOutTime)
		{
			this.coroutineService = coroutineService;
			this.pingServer = pingServer;
			this.loginService = loginService;
			this.timeOutTime = timeOutTime;
		}

		/// <summary>
		/// Without forcePing, a connection the ping server knows of already answers at once.
		/// </summary>
		public void CheckConnection(Action<bool, Error> callback, bool requiresLogin, bool forcePing)
		{
			if (requiresLogin && (loginService == null || !loginService.IsLoggedIn))
			{
				callback(false, new Error("NOT_LOGGED_IN", string.Empty));
			}
			else if (!forcePing && pingServer.HasConnection)
			{
				callback(true, null);
			}
			else
			{
				coroutineService.StartCoroutine(Ping(callback), this, "ConnectionChecker.Ping");
			}
		}

		private IEnumerator Ping(Action<bool, Error> callback)
		{
			bool? answered = null;
			PingCompletedHandler onPinged = (instance, success, serverTime) => answered = success;
			pingServer.PingCompletedEvent += onPinged;
			pingServer.Ping();
			float timeOut = Time.realtimeSinceStartup + timeOutTime;
			while (answered == null && Time.realtimeSinceStartup < timeOut)
			{
				yield return null;
			}
			pingServer.PingCompletedEvent -= onPinged;
			callback(answered == true, answered == true ? null : new Error("NO_INTERNET_CONNECTION", string.Empty));
		}
	}
}
