using System.Collections.Generic;

namespace Sticky.Utils.ErrorHandling
{
	/// <summary>
	/// The error of a web request, with the request's URL and headers and the headers of its response, if any.
	/// </summary>
	public class RequestError : Error
	{
		public readonly string URL;
		public readonly Dictionary<string, string> RequestHeaders;
		public readonly Dictionary<string, string> ResponseHeaders;

		public RequestError(string errorType) : this(errorType, string.Empty, string.Empty, null, null)
		{
		}

		/// <summary>
		/// An error of this type about a request's result, with its error text, URL and headers.
		/// </summary>
		public RequestError(string errorType, Weave.WeaveRequestResult result)
			: this(errorType, result.ResponseErrorText, result.URL, result.RequestHeaders, result.ResponseHeaders)
		{
		}

		public RequestError(Error error, string url, Dictionary<string, string> requestHeaders, Dictionary<string, string> responseHeaders = null)
			: this(error.ErrorType, error.Message, url, requestHeaders, responseHeaders)
		{
		}

		public RequestError(string errorType, string message, string url, Dictionary<string, string> requestHeaders, Dictionary<string, string> responseHeaders = null)
			: base(errorType, message)
		{
			URL = url;
			RequestHeaders = requestHeaders;
			ResponseHeaders = responseHeaders;
		}
	}
}
