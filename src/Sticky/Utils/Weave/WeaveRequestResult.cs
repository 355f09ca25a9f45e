using System.Collections.Generic;
using Sticky.Utils.ErrorHandling;
using UnityEngine;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// Snapshot of one request and its reply, with the HTTP code read from the reply headers.
	/// </summary>
	public class WeaveRequestResult
	{
		public readonly string EndpointURL;
		public readonly LoggedWWWForm Form;
		public readonly string URL;
		public readonly Dictionary<string, string> RequestHeaders;
		public readonly RequestError Error;
		public readonly Dictionary<string, string> ResponseHeaders;
		public readonly string ResponseText;
		public readonly string ResponseErrorText;
		public readonly int HttpResponseCode;

		public WeaveRequestResult( string endpointURL, LoggedWWWForm form, string url,
			Dictionary<string, string> requestHeaders, RequestError error, Dictionary<string, string> responseHeaders, string responseText, string responseErrorText )
		{
			EndpointURL = endpointURL;
			Form = form;
			URL = url;
			RequestHeaders = requestHeaders;
			Error = error;
			ResponseHeaders = responseHeaders;
			ResponseText = responseText;
			ResponseErrorText = responseErrorText;
			// Null response headers give a code of -1.
			HttpResponseCode = GetHttpResponseCodeBasedOnResponseHeaders( responseHeaders );
		}

		public WeaveRequestResult( string endpointURL, LoggedWWWForm form, string url,
			Dictionary<string, string> requestHeaders, RequestError error, WWW request )
		{
			EndpointURL = endpointURL;
			Form = form;
			URL = url;
			RequestHeaders = requestHeaders;
			Error = error;

			// A missing or unfinished request leaves the reply fields null and the code 0, unlike
			// the -1 returned for null headers.
			if ( request != null && request.isDone )
			{
				ResponseHeaders = request.responseHeaders;
				ResponseText = request.text;
				ResponseErrorText = request.error;
				HttpResponseCode = GetHttpResponseCodeBasedOnResponseHeaders( request.responseHeaders );
			}
		}

		/// <summary>
		/// Returns -1 when there are no headers, no STATUS header, or an unlisted code.
		/// </summary>
		private int GetHttpResponseCodeBasedOnResponseHeaders( Dictionary<string, string> responseHeaders )
		{
			if ( responseHeaders == null )
			{
				// This occurs if we didn't even get a response from the server
				return -1;
			}

			bool foundHTTPHeader = false;

			if ( responseHeaders != null )
			{
				foreach ( var header in responseHeaders )
				{
					// Only the exact key "STATUS" counts; the header key is matched
					// case-sensitively.
					if ( header.Key == "STATUS" )
					{
						foundHTTPHeader = true;
						var value = header.Value;
						// Matching is by substring and in this order, so a status line holding
						// several of these numbers maps to the first one checked.
						if ( value.Contains( "200" ) )
						{
							// This was a successful request
							return HTTPResponseCodes.OK;
						}
						else if ( value.Contains( "204" ) )
						{
							// This was a successful request but we did not receive any response data
							return 204;
						}
						else if ( value.Contains( "201" ) )
						{
							// This was a successful request that created a resource
							return 201;
						}
						else if ( value.Contains( "401" ) )
						{
							// This was a failed request because one was not authenticated
							return 401;
						}
						else if ( value.Contains( "409" ) )
						{
							// This was a failed request because a conflict occurred
							return 409;
						}
						else if ( value.Contains( "422" ) )
						{
							// This was a failed request because of a validation error
							return HTTPResponseCodes.UNPROCESSABLE_ENTITY;
						}
						else if ( value.Contains( "403" ) )
						{
							// This was a failed request because of invalid authentication
							return 403;
						}
						else if ( value.Contains( "404" ) )
						{
							// This was a failed request because it was not found
							return 404;
						}
						else if ( value.Contains( "500" ) )
						{
							// This is an internal server error
							return 500;
						}
						else if ( value.Contains( "410" ) )
						{
							// This is gone
							return 410;
						}
					}
				}
			}

			// Reached with a STATUS header only when its code is unlisted; that case returns -1
			// without a warning.
			if ( !foundHTTPHeader )
			{
				Logger.LogWarning( "Unable to find HTTP Response headers even from a response that was from the server, this shouldn't happen and needs investigation" );
			}

			return -1;
		}
	}
}
