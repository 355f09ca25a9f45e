/*
 * Builds the list of reward tiers for a timed leaderboard, one RankRewardElementV4 per entry of
 * the leaderboard's sorted reward list, in that order, and destroys them again on Clear.
 */
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
    public class RewardListView : MonoBehaviour
    {
        [SerializeField]
        private GameObject rewardElementPrefab;

        [SerializeField]
        private RectTransform contentRoot;
        
        private readonly List<RankRewardElementV4> rewardElements = new List<RankRewardElementV4>();

        /// <summary>
        /// Appends to any rows already present, so call Clear before filling the list again.
        /// </summary>
        public void Initialize(TimedLeaderboardConfigData leaderboard, int playerRank)
        {
            foreach (RangedRewards rangedRewards in leaderboard.SortedAggregatedRewardsIncludingVaultRewards)
            {
                GameObject rewardElementGO = Instantiate(rewardElementPrefab, contentRoot);
                rewardElementGO.transform.Reset();

                RankRewardElementV4 rewardElement = rewardElementGO.GetComponent<RankRewardElementV4>();
                rewardElement.SetForReward(rangedRewards, leaderboard.Participants, leaderboard, playerRank);

                rewardElements.Add(rewardElement);
            }
        }

        public void Clear()
        {
            foreach (RankRewardElementV4 rewardElement in rewardElements)
            {
                Destroy(rewardElement.gameObject);
            }

            rewardElements.Clear();
        }
    }
}
