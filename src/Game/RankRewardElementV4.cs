/*
 * Shows one reward tier: the rank range it covers, a highlight when the player's rank falls inside
 * it, and the tier's reward when it has items.
 */
using SLinq;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
    public class RankRewardElementV4 : MonoBehaviour
    {
        public int StartRank => startRank;

        public int EndRank => endRank;

        private int startRank;
        private int endRank;
        
        [SerializeField]
        private RankBannerView singleBanner;
        
        [SerializeField]
        private GameObject highlightGO;

        [SerializeField]
        private GameObject doubleBannerGO;
        
        [SerializeField]
        private RankBannerView doubleBannerLeft;
        
        [SerializeField]
        private RankBannerView doubleBannerRight;

        [SerializeField]
        private TournamentOverviewRewardElement rewardElement;

        /// <summary>
        /// The range is computed from the participant count. Example: start 4, end 10, player rank
        /// 7 turns on the highlight and shows a double banner with 4 and 10.
        /// </summary>
        public void SetForReward(RangedRewards rangedRewards, int participants, TimedLeaderboardConfigData leaderboard, int playerRank)
        {
            startRank = rangedRewards.GetStartRankOrScore(participants);
            endRank = rangedRewards.GetEndRankOrScore(participants);

            highlightGO.SetActive(playerRank >= startRank && playerRank <= endRank);
            
            if (startRank == endRank)
            {
                singleBanner.gameObject.SetActive(true);
                
                doubleBannerGO.SetActive(false);
                
                singleBanner.SetFromRank(startRank);
            }
            else if (endRank == int.MaxValue)
            {
                singleBanner.gameObject.SetActive(true);
                
                doubleBannerGO.SetActive(false);
                
                singleBanner.SetFromString(startRank + "+");
            }
            else
            {
                singleBanner.gameObject.SetActive(false);
                
                doubleBannerGO.SetActive(true);
                
                doubleBannerLeft.SetFromRank(startRank);
                doubleBannerRight.SetFromRank(endRank);
            }

            int itemCount = rangedRewards.Items.Count();
            // Tiers without items keep the reward element as the prefab left it.
            if (itemCount == 0)
            {
                return;
            }

            rewardElement.SetFromRankScore(startRank, int.MaxValue, leaderboard);
        }
    }
}
