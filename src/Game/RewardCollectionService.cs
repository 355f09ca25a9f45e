/*
 * Queues RewardData in arrival order and hands rewards out one at a time. GetNextReward removes
 * the oldest, raises ClaimedReward with it and then returns it, or returns null when the queue is
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils.Ads;
using Sticky.Utils.Services;
using Sticky.Utils.Flow;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
    public class RewardCollectionService : IService
    {
        public delegate void ClaimedRewardHandler(RewardData rewardData);
        public event ClaimedRewardHandler ClaimedReward { add { m_ClaimedReward += value; } remove { m_ClaimedReward -= value; } }

        /// <summary>
        /// Null until someone subscribes, hence the null check before invoking.
        /// </summary>
        private ClaimedRewardHandler m_ClaimedReward;

        private List<RewardData> rewards = new List<RewardData>();

        public RewardCollectionService()
        {
        }

        public void AddReward(RewardData reward)
        {
            rewards.Add(reward);
        }

        public RewardData GetNextReward()
        {
            if (rewards.Count > 0)
            {
                RewardData reward = rewards[0];
                // Removing index 0 keeps first-in, first-out order; the remaining entries shift
                // down.
                rewards.RemoveAt(0);
                if (m_ClaimedReward != null)
                {
                    m_ClaimedReward(reward);
                }
                return reward;
            }
           
            return null;
        }

        public bool HasRewards()
        {
            return rewards.Count > 0;
        }
    }
}
