/*
 * Declares a fixed set of error codes as string constants, and each value is spelled exactly like
 * its constant name, so a raw code seen in a log or a payload leads straight back to the constant
 * that produced it.
 */
namespace Sticky.Utils.ErrorHandling
{
    /// <summary>
    /// Every member is a const field, which C# makes implicitly static, so callers read them as
    /// Errors.NAME without creating an instance; because const values are copied into calling code
    /// when it is compiled, changing a string here only takes effect in code that is rebuilt.
    /// </summary>
    public class Errors
    {
      /// <summary>
      /// A new code should keep the same pattern of a value equal to its name; no method here
      /// enumerates or checks these codes, so nothing catches a mismatch or a duplicate value.
      /// </summary>
      public const string FORCE_FAIL_DEBUG = "FORCE_FAIL_DEBUG";
      public const string NOT_ENOUGH_CURRENCY = "NOT_ENOUGH_CURRENCY";
      public const string PURCHASING_UNAVAILABLE = "PURCHASING_UNAVAILABLE";
      public const string EXISTING_PURCHASE_PENDING = "EXISTING_PURCHASE_PENDING";
      public const string PRODUCT_UNAVAILABLE = "PRODUCT_UNAVAILABLE";
      public const string SIGNATURE_INVALID = "SIGNATURE_INVALID";
      public const string PAYMENT_DECLINED = "PAYMENT_DECLINED";
      public const string UNKNOWN_ERROR = "UNKNOWN_ERROR";
      public const string UNKNOWN_PRODUCT = "UNKNOWN_PRODUCT";
      public const string NO_PRODUCTS_AVAILABLE = "NO_PRODUCTS_AVAILABLE";
      public const string APP_NOT_KNOWN = "APP_NOT_KNOWN";
      public const string UNKNOWN_INITIALIZATION_FAILURE = "UNKNOWN_INITIALIZATION_FAILURE";
      public const string NO_AD_AVAILABLE = "NO_AD_AVAILABLE";
      public const string TOURNAMENT_NOT_FOUND = "TOURNAMENT_NOT_FOUND";
      public const string LEADERBOARD_NOT_FOUND = "LEADERBOARD_NOT_FOUND";
      /// <summary>
      /// NONE is an ordinary string like the others; nothing in this class gives it special
      /// meaning, so any reading of it as the absence of an error comes from the code that compares
      /// against it.
      /// </summary>
      public const string NONE = "NONE";
      public const string NOT_IMPLEMENTED = "NOT_IMPLEMENTED";
      public const string TIME_OUT = "TIME_OUT";
      public const string NO_INTERNET_CONNECTION = "NO_INTERNET_CONNECTION";
      public const string USER_CANCELLED = "USER_CANCELLED";
      public const string SERVER_ERROR = "SERVER_ERROR";
      public const string INVALID_INPUT = "INVALID_INPUT";
      public const string INVALID_DATA = "INVALID_DATA";
      public const string INVALID_STATE = "INVALID_STATE";
      public const string INVALID_CONFIGURATION = "INVALID_CONFIGURATION";
      public const string USER_SWITCHED = "USER_SWITCHED";
      public const string NOT_INITIALIZED = "NOT_INITIALIZED";
      public const string NOT_LOGGED_IN = "NOT_LOGGED_IN";
      public const string AUTHENTICATION_FAILED = "AUTHENTICATION_FAILED";
      public const string NO_LONGER_AVAILABLE = "NO_LONGER_AVAILABLE";
      public const string NOT_ALLOWED = "NOT_ALLOWED";
      public const string NOT_FOUND = "NOT_FOUND";
      public const string NOT_SUPPORTED = "NOT_SUPPORTED";
      public const string ALREADY_PUSHED = "ALREADY_PUSHED";
      public const string NO_REWARD_FOUND = "NO_REWARD_FOUND";
      public const string ACHIEVEMENT_NOT_COMPLETED = "ACHIEVEMENT_NOT_COMPLETED";
      public const string TOURNAMENT_NOT_COMPLETED = "TOURNAMENT_NOT_COMPLETED";
      public const string REWARD_ALREADY_CLAIMED = "REWARD_ALREADY_CLAIMED";
    }
}
