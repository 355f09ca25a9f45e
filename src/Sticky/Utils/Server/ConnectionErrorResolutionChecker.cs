using System;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;

namespace Sticky.Utils.Server
{
	/// <summary>
	/// Judges an error of the connection (no internet connection, a server error, a time-out) resolved once
	/// the ping server reaches the server again.
	/// </summary>
	public class ConnectionErrorResolutionChecker : IPopupErrorResolutionChecker
	{
		private static readonly string[] connectionErrors = { Errors.NO_INTERNET_CONNECTION, Errors.SERVER_ERROR, Errors.TIME_OUT };

		public bool EvaluateErrorResolved(Error error, IServiceLocator serviceLocator)
		{
			return Array.IndexOf(connectionErrors, error.ErrorType) >= 0 && serviceLocator.Get<IPingServer>().HasConnection;
		}
	}
}
