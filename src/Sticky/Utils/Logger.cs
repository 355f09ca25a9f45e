using System;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// The framework's log, written through UnityEngine.Debug. A tagged message names its tag and the type of
	/// the object that logs it: "[Data] ItemLibrary: Could not find item config".
	/// </summary>
	public static class Logger
	{
		public static void LogError(string message, object context = null)
		{
			Debug.LogError(message, context as UnityEngine.Object);
		}

		public static void LogError(string tag, object context, string message, Exception exception = null)
		{
			LogError(tag + " " + context.GetType().Name + ": " + message + (exception == null ? string.Empty : Environment.NewLine + exception), context);
		}

		public static void LogWarning(string message)
		{
			Debug.LogWarning(message);
		}
	}
}
