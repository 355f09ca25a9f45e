/*
 * Builds a horizontal row of reward icons for a leaderboard. SetFromRankScore looks up the rewards
 * earned at a given rank and score. SetRewards then instantiates one icon prefab per reward under
 * the layout group, grouped by item type.
 */
using Sticky.Utils;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class TournamentOverviewRewardElement : MonoBehaviour
    {
        [SerializeField] private HorizontalLayoutGroup layoutGroup;
        [SerializeField] private GameObject itemPrefab;
        [SerializeField] private GameObject kissPrefab;
        [SerializeField] private GameObject coinPrefab;
        
        public void SetFromRankScore(int rank, int score, LeaderboardConfigData leaderboard)
        {
            // Only timed leaderboards can supply rewards here; any other leaderboard type leaves
            // the row unchanged.
            TimedLeaderboardConfigData timedLeaderboard = leaderboard as TimedLeaderboardConfigData;
            if (timedLeaderboard != null)
            {
                List<WeaveItem> rewards = timedLeaderboard.GetRewardItemsForRankAndScoreIncludingVaultRewards(rank, score);
                SetRewards(rewards);
            }
        }

        /// <summary>
        /// Three passes fix the left-to-right order, because the layout group follows creation
        /// order: kiss, gem, coin becomes gem, coin, kiss. New icons are appended after any
        /// existing children and do not replace them.
        /// </summary>
        public void SetRewards(List<WeaveItem> rewards)
        {
            // Instance and draw all except kisses and coins
            foreach (WeaveItem item in rewards)
            {
                // Item types are compared as exact strings, so any other type, including different
                // casing, gets the generic item prefab.
                if(item.ItemType != "kiss" && item.ItemType != "coin")
                {
                    GameObject rewardElement = Instantiate(itemPrefab, layoutGroup.transform);
                    rewardElement.transform.Reset();
                    rewardElement.GetComponent<ItemIconUI>().Initialize(item.ItemType, item.Quantity);
                }
            }
            // Then coins
            foreach (WeaveItem item in rewards)
            {
                if (item.ItemType == "coin")
                {
                    GameObject rewardElement = Instantiate(coinPrefab, layoutGroup.transform);
                    rewardElement.transform.Reset();
                    rewardElement.GetComponent<ItemIconUI>().Initialize(item.ItemType, item.Quantity);
                }
            }
            // Do kisses last
            foreach (WeaveItem item in rewards)
            {
                if (item.ItemType == "kiss")
                {
                    GameObject rewardElement = Instantiate(kissPrefab, layoutGroup.transform);
                    rewardElement.transform.Reset();
                    rewardElement.GetComponent<ItemIconUI>().Initialize(item.ItemType, item.Quantity);
                }
            }
        }
    }
}
