/*
 * Leaderboard list for a finished tournament that shows the player's earned reward items on the
 * player's own row instead of the rank-based rewards the base class shows.
 */
using System.Collections.Generic;
using Sticky.Utils.Score;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;

namespace Game
{
    public class TournamentEndedLeaderboardListView : LeaderboardListView
    {
        private List<WeaveItem> userRewards;

        /// <summary>
        /// Stores the reward items and then runs the base Initialize, which starts loading right
        /// away; objective.TimeIsScore picks the score format, and the friends-only argument is
        /// always false.
        /// </summary>
        public virtual void Initialize(List<WeaveItem> userRewards, TimedLeaderboardConfigData leaderboard,
            ObjectiveConfigData objective,
            int maxPlayersToShow = 3, int betterPlayersToShow = 1, int worsePlayersToShow = 1,
            bool useSpacer = true, bool showScoresIfNotLoggedIn = true,
            bool waitForGameScoreServiceSubmitCompleted = false, bool retrieveOwnScoreOnlyAfterTopScoreSuccess = false)
        {
            this.userRewards = userRewards;
            Initialize(leaderboard, objective.TimeIsScore, maxPlayersToShow, betterPlayersToShow, worsePlayersToShow,
                useSpacer, showScoresIfNotLoggedIn, waitForGameScoreServiceSubmitCompleted,
                false, retrieveOwnScoreOnlyAfterTopScoreSuccess);
        }

        /// <summary>
        /// Rows whose IsYou is FALSE, and any row when no reward items were given, get no reward
        /// set here, because the base rank-based reward is replaced.
        /// </summary>
        protected override void SetReward(TournamentOverviewRewardElement rewardElement, UserScore userScore)
        {
            if (userScore.User.IsYou == UserBoolValue.FALSE || userRewards == null || userRewards.Count == 0)
            {
                return;
            }

            rewardElement.SetRewards(userRewards);
        }
    }
}
