/*
 * Named constants for the HTTP status codes 200 and 422.
 */
namespace Sticky.Utils.Weave
{
	public static class HTTPResponseCodes
	{
		public const int OK = 200;
		public const int UNPROCESSABLE_ENTITY = 422;
	}
}
