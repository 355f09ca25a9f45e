/*
 * String constants naming post actions, each value equal to its constant name.
 * PostLocalizationLibrary tags its action field with this class through ConstantTag.
 */
namespace Sticky.Utils.Weave
{
	public class PostType
	{
		public const string NONE = "NONE";
		public const string LIKED = "LIKED";
		public const string COMMENTED = "COMMENTED";
		public const string CHANGED_PROFILE_PICTURE = "CHANGED_PROFILE_PICTURE";
		public const string CHANGED_USERNAME = "CHANGED_USERNAME";
		public const string BECAME_FRIENDS = "BECAME_FRIENDS";
		public const string STARTED_PLAYING_GAME = "STARTED_PLAYING_GAME";
		public const string BEAT_HIGHSCORE = "BEAT_HIGHSCORE";
		public const string LEVELLED_UP = "LEVELLED_UP";
		public const string ACHIEVEMENT_COMPLETED = "ACHIEVEMENT_COMPLETED";
		public const string TOURNAMENT_ENDED = "TOURNAMENT_ENDED";
	}
}
