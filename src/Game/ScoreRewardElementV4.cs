/*
 * One leaderboard row: it keeps the UserScore it was given and shows the rank banner, name,
 * formatted score and avatar, with a highlighted backdrop for the player's own row.
 */
using Sticky.Utils;
using Sticky.Utils.Downloads;
using Sticky.Utils.Score;
using Sticky.Utils.Users;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ScoreRewardElementV4 : MonoBehaviour
    {
        /// <summary>
        /// Rank and IsYou read the stored score, so they are only valid after SetForScore;
        /// LeaderboardListView uses Rank to order rows, skip duplicate ranks and place spacers.
        /// </summary>
        public int Rank => score.Rank;
        
        public bool IsYou => score.User.IsYou == UserBoolValue.TRUE;
        
        private UserScore score;

        [SerializeField]
        private GameObject backdrop;
        
        [SerializeField]
        private GameObject backdropHighlighted;

        [SerializeField]
        private RankBannerView rankBannerView;

        [SerializeField]
        private Image avatarIcon;

        [SerializeField]
        private UIElement playerNameTextElement;
        private UIElementTextSetting playerNameText => playerNameTextElement.Get<UIElementTextSetting>();

        [SerializeField]
        private UIElement scoreTextElement;
        protected UIElementTextSetting scoreText => scoreTextElement.Get<UIElementTextSetting>();

        /// <summary>
        /// Must run before Rank or IsYou is read. timeIsScore is passed to the shared score
        /// formatter so time-based scores are shown as times.
        /// </summary>
        public virtual void SetForScore(UserScore score, bool timeIsScore, AvatarImageDownloadService avatarIconService)
        {
            this.score = score;
            
            backdropHighlighted.SetActive(score.User.IsYou == UserBoolValue.TRUE);
            
            rankBannerView.SetFromScore(score);

            playerNameText.SetData(score.User.FirstName);

            scoreText.SetData(BaseObjective.GetScoreString(timeIsScore, score.Score));
            
            avatarIconService.LoadAvatar(avatarIcon, score.User.AvatarURL);
        }
    }
}
