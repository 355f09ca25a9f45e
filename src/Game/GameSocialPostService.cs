/*
 * Builds and sends feed posts for three game moments: winning a tournament, beating a highscore
 * and levelling up. Each method swaps a null callback for an empty one and fills the title and
 * description templates stored under one post key. It then strips debug localization markers,
 * packs the description with a single "game" app link, and passes the feed service a PostData
 * carrying that same key. The tournament posts rely on TournamentHelper for the tournament config,
 * the score unit and score formatting.
 */
using Sticky.Utils.Weave;
using Sticky.Utils.Weave.FeedServer;
using Sticky.Utils.Localization;
using WeaveUI;
using Sticky.Utils.ErrorHandling;

namespace Game
{
	public class GameSocialPostService : WeaveSocialPostService
	{
		/// <summary>
		/// Source of the tournament config, objective config and formatted scores for the two
		/// tournament posts.
		/// </summary>
		private TournamentHelper helper;

		public GameSocialPostService(FeedService feedService, WeaveConfigurationData config, IRewardLibraryService rewardLibrary, PostLocalizationLibrary postLibrary, TournamentHelper helper, ConfigDataAchievements configDataAchievements) : base(feedService, config, rewardLibrary, postLibrary, configDataAchievements)
		{
            this.helper = helper;
		}

		public void SendTournamentWonMessage(Tournament tournament, int rank, int score, string rewardItemId, int rewardQuantity, FeedMessagePostHandler callback = null)
        {
            // A no-op handler is put in place so PostMessage always receives a callback, letting
            // callers ignore the result.
            if(callback == null)
            {
                callback = delegate(bool success, RequestError error, PostData post)
                {
                };
            }

            GameTournamentConfigData tournamentConfig = helper.GetTournamentConfig(tournament);

            UnlocalizedStringItem titleItem = new UnlocalizedStringItem(postLibrary.GetPostTitle("TOURNAMENT_ENDED").value.Value);
            // With a null tournament, GetUpdatedTitle receives a new empty DataContainer as
            // metadata, while the helper lookup above is still called with null.
            titleItem.SetParameter("level", Sticky.Utils.StringItem.RemoveDebugLocalizationMarker(tournamentConfig.GetUpdatedTitle((tournament != null) ? tournament.MetaData : new Sticky.Utils.Data.DataContainer()).Value));
            titleItem.SetParameter("rank", rank.ToString());
            // The score parameter is the objective's score unit lowercased, a space, then the
            // helper's formatted score, so a unit of "Points" becomes "points" followed by the
            // score.
            titleItem.SetParameter("score", Sticky.Utils.StringItem.RemoveDebugLocalizationMarker(helper.GetTournamentObjectiveConfig(tournament).ScoreUnit.value.Value.ToLower()) + " " + helper.GetFormattedScore(tournament, score));
            
            UnlocalizedStringItem descriptionItem = new UnlocalizedStringItem(postLibrary.GetPostDescription("TOURNAMENT_ENDED").value.Value);
            RewardConfiguration reward = rewardLibrary.GetRewardConfigurationForItem(rewardItemId);
            // A quantity of 1 or less shows only the item name; a quantity of 3 gives the name
            // followed by " x3".
            descriptionItem.SetParameter("item", Sticky.Utils.StringItem.RemoveDebugLocalizationMarker((reward.ItemName + ((rewardQuantity <= 1) ? "" : " x" + rewardQuantity))));
            
            Sticky.Utils.Data.DataContainer data = new Sticky.Utils.Data.DataContainer();
            data.Set<string>("description", Sticky.Utils.StringItem.RemoveDebugLocalizationMarker(descriptionItem.Value));
            data.Set("links", new Sticky.Utils.Data.DataContainer[] { CreateAppLink("game") });

            // The reward's icon URL is the post image, and the post type is the same key used to
            // fetch the templates.
            PostData post = new PostData(Sticky.Utils.StringItem.RemoveDebugLocalizationMarker(titleItem.Value), data, reward.IconURL, "TOURNAMENT_ENDED");
        
            feedService.PostMessage(post, callback);
        }

        public void SendHighscoreBeatMessage(Tournament tournament, int newScore, FeedMessagePostHandler callback = null)
        {
            if(callback == null)
            {
                callback = delegate(bool success, RequestError error, PostData post)
                {
                };
            }

            GameTournamentConfigData tournamentConfig = helper.GetTournamentConfig(tournament);

            UnlocalizedStringItem titleItem = new UnlocalizedStringItem(postLibrary.GetPostTitle("BEAT_HIGHSCORE").value.Value);
            titleItem.SetParameter("level", Sticky.Utils.StringItem.RemoveDebugLocalizationMarker(tournamentConfig.GetUpdatedTitle((tournament != null) ? tournament.MetaData : new Sticky.Utils.Data.DataContainer ()).Value));

            UnlocalizedStringItem descriptionItem = new UnlocalizedStringItem(postLibrary.GetPostDescription("BEAT_HIGHSCORE").value.Value);
            // Unlike the tournament-won post, the score unit keeps its original case here.
            descriptionItem.SetParameter("score", Sticky.Utils.StringItem.RemoveDebugLocalizationMarker(helper.GetTournamentObjectiveConfig(tournament).ScoreUnit.value.Value) + " " + helper.GetFormattedScore(tournament, newScore));

            Sticky.Utils.Data.DataContainer data = new Sticky.Utils.Data.DataContainer();
            data.Set<string>("description", Sticky.Utils.StringItem.RemoveDebugLocalizationMarker(descriptionItem.Value));
            data.Set("links", new Sticky.Utils.Data.DataContainer[] { CreateAppLink("game") });

            // No reward is looked up for this post, so the icon URL is empty.
            PostData post = new PostData(Sticky.Utils.StringItem.RemoveDebugLocalizationMarker(titleItem.Value), data, "", "BEAT_HIGHSCORE");

            feedService.PostMessage(post, callback);
        }

        public void SendLevelUpMessage(int newLevel, WeaveItem[] rewards, FeedMessagePostHandler callback = null)
        {
            if(callback == null)
            {
                callback = delegate(bool success, RequestError error, PostData post)
                {
                };
            }

            UnlocalizedStringItem titleItem = new UnlocalizedStringItem(postLibrary.GetPostTitle("LEVELLED_UP").value.Value);
            titleItem.SetParameter("level", newLevel.ToString());

            UnlocalizedStringItem descriptionItem = new UnlocalizedStringItem(postLibrary.GetPostDescription("LEVELLED_UP").value.Value);
            // Only the first reward is shown, so rewards must hold at least one item; an empty
            // array throws IndexOutOfRangeException.
            RewardConfiguration reward = rewardLibrary.GetRewardConfigurationForItem(rewards[0].ItemType);
            descriptionItem.SetParameter("item", Sticky.Utils.StringItem.RemoveDebugLocalizationMarker((reward.ItemName + ((rewards[0].Quantity <= 1) ? "" : " x" + rewards[0].Quantity))));

            Sticky.Utils.Data.DataContainer data = new Sticky.Utils.Data.DataContainer();
            data.Set<string>("description", Sticky.Utils.StringItem.RemoveDebugLocalizationMarker(descriptionItem));
            data.Set("links", new Sticky.Utils.Data.DataContainer[] { CreateAppLink("game") });

            PostData post = new PostData(Sticky.Utils.StringItem.RemoveDebugLocalizationMarker(titleItem.Value), data, reward.IconURL, "LEVELLED_UP");

            feedService.PostMessage(post, callback);
        }
	}
}
