using System.Collections.Generic;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using UnityEngine;

namespace Sticky.Utils.Weave
{
    /// <summary>
    /// Error event that is dispatched whenever a <see cref="WeaveRequestService"/> request encounters an error with the resolution.
    /// This allows comments, contests, feeds, coupons and events to react accordinly; custom implementations of each module could handle specific errors in unique ways.
    /// </summary>
    /// <seealso cref="IEvent" />
    public class WeaveRequestErrorEvent: IEvent
    {
        /// <summary>
        /// The request in string format
        /// </summary>
        public readonly string   Request;

        /// <summary>
        /// The resolving error
        /// <see cref="RequestError"/>
        /// </summary>
        public readonly RequestError Error;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="request">The request in string format</param>
        /// <param name="error">Whats the resolution error</param>
        public WeaveRequestErrorEvent(string request, RequestError error)
        {
            Request = request;
            Error   = error;
        }
    }

    /// <summary>
    /// Turns request failures into error kinds and recovers from 401 errors by logging in again.
    /// </summary>
    public class WeaveRequestErrorResolver: IService
    {
        public const string ERROR_NONE                    = "NONE";                 //Request Successful
        public const string ERROR_SERVER_ERROR            = "SERVER_ERROR";         //Request Failed
        public const string ERROR_401                     = "AUTHENTICATION_FAILED";  //User is logged out, the token needs refreshing
        public const string ERROR_403                     = "NOT_ALLOWED";          //User can't access resource
        public const string ERROR_404                     = "NOT_FOUND";            //Resource doesn't exist
        public const string ERROR_405                     = "NOT_SUPPORTED";        //Request Method doesn't exist
        public const string ERROR_409                     = "INVALID_STATE";          //Letting the user known that the app has already done what was requested
        public const string ERROR_410                     = "NO_LONGER_AVAILABLE";    //When we know the resource is gone permanently, there's no remaining instances
        public const string ERROR_422                     = "INVALID_INPUT";         //Request doesn't satisfy REST specification

        private IServiceLocator serviceLocator;


        public WeaveRequestErrorResolver(IServiceLocator serviceLocator)
        {
            this.serviceLocator = serviceLocator;
        }


        /// <summary>
        /// Looked up on every access, not cached at construction, so the login service only has to
        /// be registered by the time an error is resolved.
        /// </summary>
        private WeaveLoginService weaveLoginService
        {
            get { return serviceLocator.Get<WeaveLoginService>(); }
        }


        /// <summary>
        /// Only a 401 can be resolved: it drops the current login and reports whether the automatic
        /// login succeeded. Any other error reports false at once.
        /// </summary>
        public void ResolveError(RequestError error, ErrorResolvedHandler callback)
        {
            // A null error throws here; callers pass only failed results.
            if(HTTPResponseHelper.CheckHeadersHave401Error(error.ResponseHeaders))
            {
                weaveLoginService.InvalidateLogin();
                weaveLoginService.AutoLogin(delegate(bool success, bool wasSilentLogin, RequestError loginError, IAuthenticationData authenticationData)
                {
                    callback(success);
                });
            }
            else
            {
                callback(false);
            }
        }

        public string GetRequestErrorType(WWW request)
        {
            return GetRequestErrorType(request.error, request.responseHeaders);
        }

        public string GetRequestErrorType(WeaveRequestResult request)
        {
            return GetRequestErrorType(request.ResponseErrorText, request.ResponseHeaders);
        }

        public string GetRequestErrorType(string error, Dictionary<string, string> responseHeaders)
        {
            // Any status starting with "20" counts as success, so 200 to 209 give NONE.
            if (HTTPResponseHelper.CheckHeadersForHTTPStatusRange(responseHeaders, "20")) { return ERROR_NONE; }

            if (HTTPResponseHelper.CheckHeadersForHTTPStatus(responseHeaders, "401")) { return ERROR_401; }
            if (HTTPResponseHelper.CheckHeadersForHTTPStatus(responseHeaders, "403")) { return ERROR_403; }
            if (HTTPResponseHelper.CheckHeadersForHTTPStatus(responseHeaders, "404")) { return ERROR_404; }
            if (HTTPResponseHelper.CheckHeadersForHTTPStatus(responseHeaders, "405")) { return ERROR_405; }
            if (HTTPResponseHelper.CheckHeadersForHTTPStatus(responseHeaders, "409")) { return ERROR_409; }
            if (HTTPResponseHelper.CheckHeadersForHTTPStatus(responseHeaders, "422")) { return ERROR_422; }
            // Order matters only when several checks match; 410 is tested last among the client
            // errors.
            if (HTTPResponseHelper.CheckHeadersForHTTPStatus(responseHeaders, "410")) { return ERROR_410; }

            // Anything unmatched, including other 4xx codes, 5xx codes and missing headers, is
            // treated as a server error.
            return ERROR_SERVER_ERROR;
        }

        public delegate void ErrorResolvedHandler(bool success);
    }
}
