/*
 * Sends HTTP requests to a Weave server through Unity's WWW inside a coroutine, then reports each
 * request's outcome to a caller through a callback. PerformRequest wraps the caller's callback in
 * an internal handler and starts PerformRequestCoroutine. The coroutine builds the URL and
 * headers, rejects the request if login is required but missing, polls the request once per frame
 * against a deadline, and sorts the outcome into an error type. The internal handler then decides
 * whether a timeout needs a connection check to tell "no internet" apart from a server fault, and
 * raises a global error event on most error paths.
 */
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Server;
using UnityEngine;
using Sticky.Utils.Services;
using Logger = Sticky.Utils.Logger;

namespace Sticky.Utils.Weave {

	public class WeaveRequestService: IService {

		private IServiceLocator serviceLocator;
		private CoroutineService coroutineService;
		private ConnectionChecker _connectionChecker;
		private WeaveLoginService _loginService;
		private WeaveRequestErrorResolver weaveRequestErrorResolver;
		private GlobalEvents globalEvents;

		private string secureKey;
		private float timeOutTime;
		private string serverURL;
		private string appID;

		/// <summary>
		/// Per-instance request counter; each PerformRequest takes its current value as the request
		/// ID that appears in the log text.
		/// </summary>
		private int counter;

		public WeaveRequestService(IServiceLocator serviceLocator, CoroutineService coroutineService, WeaveRequestErrorResolver weaveRequestErrorResolver, GlobalEvents globalEvents, string secureKey, float timeOutTime, string serverURL, string appID) {
			this.timeOutTime = timeOutTime;
			this.secureKey = secureKey;
			this.serviceLocator = serviceLocator;
			this.coroutineService = coroutineService;
			this.weaveRequestErrorResolver = weaveRequestErrorResolver;
			this.globalEvents = globalEvents;

			this.serverURL = serverURL;
			this.appID = appID;
		}

		/// <summary>
		/// Looked up from the locator on every access, unlike loginService below, which caches the
		/// first instance it gets.
		/// </summary>
		private WeaveLoginService weaveLoginService {
			get { return serviceLocator.Get<WeaveLoginService>(); }
		}

		/// <summary>
		/// Created lazily on first use, with the same timeout as requests. Its CoroutineService
		/// comes from the locator, not from the injected field.
		/// </summary>
		private ConnectionChecker connectionChecker {
			get {
				if (_connectionChecker == null) {
					_connectionChecker = new ConnectionChecker(serviceLocator.Get<CoroutineService>(), serviceLocator.Get<IPingServer>(), serviceLocator.Get<WeaveLoginService>(), timeOutTime);
				}
				return _connectionChecker;
			}
		}

		private Sticky.Utils.Users.ILoginService loginService {
			get {
				if (_loginService == null) {
					_loginService = serviceLocator.Get<WeaveLoginService>();
				}
				return _loginService;
			}
		}

		/// <summary>
		/// passedConnectionCheck is true only for a coroutine timeout and for a finished response.
		/// It is false for NOT_LOGGED_IN and for the no-response paths, which have already run a
		/// connection check.
		/// </summary>
		delegate void InternalRequestCompletedHandler(WeaveRequestResult result, bool passedConnectionCheck);
		public delegate void RequestCompletedHandler(WeaveRequestResult result);

		// Sends request and yields result using callback.
		public void PerformRequest(string endPointURL, bool requiresLogin, RequestCompletedHandler callback, LoggedWWWForm form = null, bool requiresAppID = true, params KeyValuePair<string, string>[] customHeaderPairs) {
			var requestID = counter;
			counter++;
			// Only a TIME_OUT error reported with passedConnectionCheck true gets a connection
			// check. Every other error goes straight to the global event and the callback.
			// NOT_LOGGED_IN therefore also raises the event.
			InternalRequestCompletedHandler internalCallback = (WeaveRequestResult result, bool passedConnectionCheck) => {
				if (result.Error == null) {
					callback(result);
				} else if (passedConnectionCheck && result.Error.ErrorType == "TIME_OUT") { // Check whether the time out was caused by the server or by the connection
					// A successful check means the network works and the server did not answer in
					// time, so the timeout becomes SERVER_ERROR. A failed check becomes
					// NO_INTERNET_CONNECTION, which raises no global event.
					connectionChecker.CheckConnection((success, connectionCheckError) => {
						if (success) { 	// Connection ok but response error.

							// Log text
							Logger.LogError("[Network]", this, GenerateLogString(requestID, result, passedConnectionCheck)); 

							string errorMessage = "Server error since request timed out even though user has internet connection.";
							var error = new Error("SERVER_ERROR", errorMessage);
							var requestError = new RequestError(error, result.URL, result.RequestHeaders, result.ResponseHeaders);

							globalEvents.Invoke(new WeaveRequestErrorEvent(result.URL, requestError));
							callback(new WeaveRequestResult(result.EndpointURL, result.Form, result.URL, result.RequestHeaders, requestError, result.ResponseHeaders, result.ResponseText, result.ResponseErrorText));
							
						} else { // Not connected to internet
							var error = new Error("NO_INTERNET_CONNECTION", string.Empty);
							var requestError = new RequestError(error, result.URL, result.RequestHeaders, result.ResponseHeaders);
							callback(new WeaveRequestResult(result.EndpointURL, result.Form, result.URL, result.RequestHeaders, requestError, result.ResponseHeaders, result.ResponseText, result.ResponseErrorText));
						}
					}, requiresLogin, true);
				} else {
					globalEvents.Invoke(new WeaveRequestErrorEvent(result.URL, result.Error));
					callback(result);
				}
			};
			// The coroutine is registered with this service as owner and named after the class and
			// endpoint.
			coroutineService.StartCoroutine(PerformRequestCoroutine(requestID, endPointURL, requiresLogin, internalCallback, form, requiresAppID, customHeaderPairs), this, this.GetType().Name + " " + endPointURL);
		}

		private string GenerateLogString(int requestID, WeaveRequestResult result, bool passedConnectionCheck) {
			// Used only on the timed-out-but-connected path. Request headers pass through
			// RedactSecrets, so the session token and secure key never appear in the log.
			return GetTimeString() + ": Completed Weave request with requestID " + requestID + (result.Error != null ? " with errors." : " successfully.") + System.Environment.NewLine +
				"URL: " + result.URL + System.Environment.NewLine +
				"Headers: " + RedactSecrets(result.RequestHeaders).ToStringKVP() + System.Environment.NewLine +
				"Form data: " + (result.Form == null ? "GET - null" : "POST - " + result.Form.ToString()) + System.Environment.NewLine +
				"PassedConnectionCheck: " + passedConnectionCheck + System.Environment.NewLine +
				"Response headers: " + result.ResponseHeaders.ToStringKVP() + System.Environment.NewLine +
				"Response Error text: " + result.ResponseErrorText + System.Environment.NewLine +
				"Error type: " + (result.Error == null ? string.Empty : result.Error.ErrorType) + System.Environment.NewLine +
				"Error message: " + (result.Error == null ? string.Empty : result.Error.Message) + System.Environment.NewLine +
				"Result text: " + result.ResponseText;
		}

		/// <summary>
		/// Works on a copy so the headers stored in the result keep their real values. Returns null
		/// for null input.
		/// </summary>
		private static Dictionary<string, string> RedactSecrets(IDictionary<string, string> headers) {
			if (headers == null) return null;
			var redacted = new Dictionary<string, string>(headers);
			if (redacted.ContainsKey("X-Session")) redacted["X-Session"] = "***";
			if (redacted.ContainsKey("X-SecureClient")) redacted["X-SecureClient"] = "***";
			return redacted;
		}

		private IEnumerator PerformRequestCoroutine(int requestID, string endPointURL, bool requiresLogin, InternalRequestCompletedHandler callback, LoggedWWWForm form = null, bool requiresAppID = true, params KeyValuePair<string, string>[] customHeaderPairs) {

			string url = serverURL + (requiresAppID ? "/apps/" + appID : string.Empty) + "/" + endPointURL;

			var requestHeaders = new Dictionary<string, string>();
			if (weaveLoginService.AuthData != null  && !string.IsNullOrEmpty(weaveLoginService.AuthData.AccessToken)) // If we're logged in, add the access token in a header
				requestHeaders.Add("X-Session", weaveLoginService.AuthData.AccessToken);
			requestHeaders.Add("Accept", "application/json");
			if (!string.IsNullOrEmpty(secureKey))
				requestHeaders.Add("X-SecureClient", secureKey);

			// Dictionary.Add throws if a custom header repeats a key already added, such as
			// Accept, X-Session or X-SecureClient.
			foreach(KeyValuePair<string, string> pair in customHeaderPairs) { // Add these to the headers
				requestHeaders.Add(pair.Key, pair.Value);
			}

			// Checked after the headers are built, so the NOT_LOGGED_IN result still carries the
			// URL and headers, and no network request is made.
			if (requiresLogin && !loginService.IsLoggedIn) {
				callback(new WeaveRequestResult(endPointURL, form, url, requestHeaders, new RequestError("NOT_LOGGED_IN", url, string.Empty, requestHeaders, null), null, string.Empty, string.Empty), false);
				yield break;
			}
				
			// A null form sends no body, so WWW issues a GET. A form sends its data as a POST.
			var www = new WWW(url, form == null ? null : form.data, requestHeaders);

			// if this request takes too long we don't know if the server will send it back or not. Just consider this a timeout.
			var maxRequestTime = Time.realtimeSinceStartup + timeOutTime;

			while (!www.isDone) {
				if (Time.realtimeSinceStartup >= maxRequestTime) {
					// This equals the time elapsed since the request started. For example, with
					// timeOutTime 10 and a start at 100, maxRequestTime is 110. A frame at 110.02
					// gives 110.02 - 110 + 10 = 10.02 seconds.
					float overTime = (Time.realtimeSinceStartup - maxRequestTime + timeOutTime);
					var result = new WeaveRequestResult(endPointURL, form, url, requestHeaders, new RequestError("TIME_OUT", "Timed out after " + overTime + " seconds.", url, requestHeaders), www);
					// The result is built from www before Dispose, because it reads the response
					// from it.
					www.Dispose();
					callback(result, true);
					yield break;
				}
				// Polls once per frame until the request finishes or the deadline passes.
				yield return null;
			}

			// If we get back no response (and therefore no response headers), it's most likely because
			// 1. the server down or same other major server side error
			// or 2. the appID doesn't exist or didn't fill in the APP to server and vice versa
			// or 3. our APP can't follow redirect from http to https that the server requires
			// or 4. some other unknown error
			// Let's find out
			if (www.responseHeaders == null || www.responseHeaders.Count == 0) {
				// The connection check answers through a callback, so the coroutine stores the
				// answer in this nullable flag and waits frame by frame until it is set.
				bool? connectionCheckPassed = null;
				Error error = null;
				connectionChecker.CheckConnection((success, connectionCheckError) => {
					error = connectionCheckError;
					connectionCheckPassed = success;
				}, requiresLogin, true);

				while (!connectionCheckPassed.HasValue) yield return null;

				if (!connectionCheckPassed.Value) { // Connection doesn't work
					callback(new WeaveRequestResult(endPointURL, form, url, requestHeaders, new RequestError(error, url, requestHeaders), null, string.Empty, string.Empty), false);
					yield break;
				} else {// It works, but we had no response. Because of server error. This should NOT happen, it most likely means the server is down.
					callback(new WeaveRequestResult(endPointURL, form, url, requestHeaders, new RequestError("SERVER_ERROR", string.Empty, url, requestHeaders), null, string.Empty, string.Empty), false);
					yield break;
				}

			}

			// The resolver maps the WWW error text and response headers to an error type string.
			// "NONE" means success and leaves requestError null.
			var requestErrorType = weaveRequestErrorResolver.GetRequestErrorType(www.error, www.responseHeaders);
			RequestError requestError = null;
			if (requestErrorType != "NONE") {
				requestError = new RequestError(requestErrorType, www.error, url, requestHeaders, www.responseHeaders);
			}
			var finalRequestResult = new WeaveRequestResult(endPointURL, form, url, requestHeaders, requestError, www);
			www.Dispose();
			callback(finalRequestResult, true);
		}

		private string GetTimeString() {
			var now = System.DateTime.Now;
			// Local time as hours:minutes:seconds;milliseconds, zero-padded, for example
			// 09:05:03;007.
			return string.Format("{0:00}:{1:00}:{2:00};{3:000}", now.Hour, now.Minute, now.Second, now.Millisecond);
		}
	}
}
