/*
 * Extends the reward row with the player's own leaderboard line: SetFromScore loads the avatar and
 * writes the first name and the score formatted by the tournament helper.
 */
using Sticky.Utils;
using Sticky.Utils.Downloads;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class TournamentOverviewLeaderboardElement : TournamentOverviewRewardElement
    {
        [SerializeField] private Image avatarIcon;
        [SerializeField] private UIElement userNameTextElement;
        private UIElementTextSetting userNameText { get { return userNameTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField] private UIElement scoreTextElement;
        private UIElementTextSetting scoreText { get { return scoreTextElement.Get<UIElementTextSetting>(); } }

        public void SetFromScore(UserScore userScore, Tournament tournament, TournamentHelper tournamentHelper, TimedLeaderboardConfigData leaderboard, AvatarImageDownloadService avatarIconService)
        {
            avatarIconService.LoadAvatar(avatarIcon, userScore.User.AvatarURL);
            userNameText.SetData(userScore.User.FirstName);
            scoreText.SetData(tournamentHelper.GetFormattedScore(tournament, userScore.Score));

            // Then fills the inherited reward display for the player's actual rank and score, not
            // the first-place preview.
            SetFromRankScore(userScore.Rank, userScore.Score, leaderboard);
        }
    }
}
