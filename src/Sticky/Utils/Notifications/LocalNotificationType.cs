/*
 * Defines string constants that name kinds of local notification: tourney start, tourney reward
 * availability, buff expiration, daily gift availability, and a none value.
 */
namespace Sticky.Utils.Notifications
{
	public class LocalNotificationType
	{
		public const string TOURNEY_REWARD_AVAILABLE = "TourneyRewardAvailable";

		public const string TOURNEY_REWARD_STILL_AVAILABLE = "TourneyRewardStillAvailable";

		public const string TOURNEY_STARTED = "TourneyStarted";

		public const string BUFF_EXPIRATION = "BuffExpiration";

		public const string NONE = "None";

		public const string DAILY_GIFT_AVAILABLE = "DailyGiftAvailable";
    }
}
