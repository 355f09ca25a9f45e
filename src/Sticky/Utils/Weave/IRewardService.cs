/*
 * Declares the reward service. Rewards are fetched with RetrieveAvailableRewards, claimed by
 * reward ID, leaderboard ID or achievement ID, and read synchronously through the GetCached
 * methods. Two events notify listeners of claims and of retrievals.
 */
using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
	public enum ReactionType
	{
		/// <summary>
		/// UNKNOWN is -1, so implicit numbering gives LIKE the value 0 and COMMENT the value 1.
		/// </summary>
		UNKNOWN = -1,
		LIKE,
		COMMENT,
	}

	public delegate void RetrieveRewardHandler (bool success, RequestError error, RewardClaimData reward = null);
	/// <summary>
	/// This handler and RewardsRetrievedHandler share one signature. The first types the per-call
	/// callback of RetrieveAvailableRewards, and the second types the service-wide
	/// RewardsRetrievedEvent.
	/// </summary>
	public delegate void RetrieveRewardsHandler (bool success, RequestError error, RewardClaimData[] reward);
	public delegate void RewardsRetrievedHandler (bool success, RequestError error, RewardClaimData[] reward);

	public interface IRewardService : IService
	{
		event System.Action<RewardClaimData> RewardClaimedEvent;
		event RewardsRetrievedHandler RewardsRetrievedEvent;
		float LastCheckedTime { get; }
		bool RetrievedThisSession { get; }
		void RetrieveAvailableRewards (RetrieveRewardsHandler callback = null);
		bool HasCachedTournamentRewards ();
		void ClaimReward (int rewardID, ClaimRewardsHandler claimRewardHandler);
		void ClaimLeaderboardRewards (string leaderboardID, ClaimRewardsHandler callback);
		void ClaimAchievementRewards (string achievementID, ClaimRewardsHandler callback);
		List<RewardClaimData> GetCachedUnclaimedRewards ();
		List<RewardClaimData> GetCachedTournamentRewards ();
		RewardClaimData GetCachedRewardClaimDataForRewardId (int rewardID);
		RewardWeaveItem GetCachedRewardWeaveItem (int rewardID);
		List<RewardClaimData> GetAllCachedAchievementRewards ();
		RewardClaimData GetCachedAchievementRewards (string achievementID);
		RewardClaimData GetCachedUnclaimedAchievementRewards (string achievementID);

		RewardClaimData GetCachedLeaderboardReward (string leaderboardID);
		RewardClaimData GetCachedUnclaimedLeaderboardRewards (string leaderboardID);
	}
}
