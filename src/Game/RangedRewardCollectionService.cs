/*
 * Holds the current tournament and, per leaderboard ID, an OrderRangedRewardHolder with its vault,
 * ranged rewards and participant count, so rewards can later be looked up by rank.
 * AddRangedRewards creates or updates a holder, and SetCurrentRewardList chooses which leaderboard
 * the "current" accessors read. Lookups by an unknown leaderboard ID return null.
 */
using System.Collections.Generic;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
    public class RangedRewardCollectionService : IService
    {
        /// <summary>
        /// Set through SetCurrentTournament. GetCurrentTournamentId and
        /// GetCurrentTournamentObjective read it, so it must be set before they are called.
        /// </summary>
        private Tournament tournament;
        /// <summary>
        /// Key read by GetCurrentRangedRewards and GetCurrentVault. SetCurrentRewardList stores it
        /// without checking that rewards exist for it.
        /// </summary>
        private string currentLeaderboardId;
        private Dictionary<string, OrderRangedRewardHolder> rewardList = new Dictionary<string, OrderRangedRewardHolder>();

        public RangedRewardCollectionService()
        {
        }

        public void SetCurrentTournament(Tournament tournament)
        {
            this.tournament = tournament;
        }

        public Tournament GetCurrentTournament()
        {
            return tournament;
        }

        public string GetCurrentLeaderboardId()
        {
            return currentLeaderboardId;
        }

        public string GetCurrentTournamentId()
        {
            return tournament.TournamentConfigID;
        }

        public string GetCurrentTournamentObjective()
        {
            return tournament.GetObjective();
        }

        /// <summary>
        /// A repeated leaderboard ID updates the existing holder in place rather than replacing it.
        /// </summary>
        public void AddRangedRewards(string leaderboardId, Vault vault, RangedReward[] rewards, int participants)
        {
            if (rewardList.ContainsKey(leaderboardId))
            {
                rewardList[leaderboardId].UpdateRewards(vault, rewards, participants);
            }
            else
            {
                rewardList.Add(leaderboardId, new OrderRangedRewardHolder(vault, rewards, participants));
            }
        }

        public void SetCurrentRewardList(string leaderboardId)
        {
            currentLeaderboardId = leaderboardId;
        }

        /// <summary>
        /// Only routes by leaderboard ID. How rank maps to a reward is up to the holder.
        /// </summary>
        public OrderedRangedReward GetCurrentRangedReward(string leaderboardId, int rank)
        {
            if (rewardList.ContainsKey(leaderboardId))
                return rewardList[leaderboardId].GetCurrentRangedReward(rank);

            return null;
        }

        public OrderedRangedReward GetNextRangedReward(string leaderboardId, int rank)
        {
            if (rewardList.ContainsKey(leaderboardId))
                return rewardList[leaderboardId].GetNextRangedReward(rank);

            return null;
        }

        public OrderedRangedReward[] GetRangedRewards(string leaderboardId)
        {
            if (rewardList.ContainsKey(leaderboardId))
                return rewardList[leaderboardId].GetRangedRewards();

            return null;
        }

        public OrderedRangedReward[] GetCurrentRangedRewards()
        {
            if (rewardList.ContainsKey(currentLeaderboardId))
                return rewardList[currentLeaderboardId].GetRangedRewards();

            return null;
        }

        public Vault GetCurrentVault()
        {
            if (rewardList.ContainsKey(currentLeaderboardId))
                return rewardList[currentLeaderboardId].vault;

            return null;
        }
    }
}
