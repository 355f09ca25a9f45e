using System.Collections.Generic;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// Reads the status code from the "STATUS" response header ("HTTP/1.1 404 Not Found"). Missing
	/// headers or a missing STATUS match no status.
	/// </summary>
	public static class HTTPResponseHelper
	{
		public static bool CheckHeadersHave401Error(Dictionary<string, string> responseHeaders)
		{
			return CheckHeadersForHTTPStatus(responseHeaders, "401");
		}

		public static bool CheckHeadersForHTTPStatus(Dictionary<string, string> responseHeaders, string status)
		{
			return GetStatusCode(responseHeaders) == status;
		}

		/// <summary>
		/// True when the status code starts with the given digits, e.g. "20" for 200 to 209.
		/// </summary>
		public static bool CheckHeadersForHTTPStatusRange(Dictionary<string, string> responseHeaders, string statusStart)
		{
			string code = GetStatusCode(responseHeaders);
			return code != null && code.StartsWith(statusStart);
		}

		private static string GetStatusCode(Dictionary<string, string> responseHeaders)
		{
			string statusLine;
			if (responseHeaders == null || !responseHeaders.TryGetValue("STATUS", out statusLine))
			{
				return null;
			}
			string[] parts = statusLine.Split(' ');
			return parts.Length > 1 ? parts[1] : null;
		}
	}
}
