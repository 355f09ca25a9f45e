using System;
using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Weave;
using UnityEngine;
using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// This class Inherits from the weave reward service
    /// This class in particular handles rewards that contain gear items, wrapping them with the item library when they are claimed
    /// </summary>
    public class GameRewardService : RewardService
    {

        /// <summary>
        /// Same shape as the base claim handler, but the reward is wrapped with the item library;
        /// on failure the reward is always null.
        /// </summary>
        public delegate void GameClaimRewardHandler(bool success, RequestError error, GameRewardClaimData reward);
        
        ItemLibrary itemLibrary;

        public GameRewardService(ItemLibrary itemLibrary, LocalDataManager localDataManager, DataPacket rewardData, 
            WeaveRequestService weaveRequestService, global::Sticky.Utils.Weave.TournamentService tournamentService, AchievementService achievementService, CoroutineService coroutineService, WeaveRequestErrorResolver weaveRequestErrorResolver)
                : base(localDataManager, rewardData, weaveRequestService, tournamentService, achievementService,coroutineService, weaveRequestErrorResolver)
        {
            this.itemLibrary = itemLibrary;
        }
        /// <summary>
        /// Automates the claim gear logic
        /// </summary>
        /// <param name="rewardID"></param>
        /// <param name="claimRewardHandler"></param>
        public void ClaimReward(int rewardID, GameClaimRewardHandler claimRewardHandler)
        {
            // Adapts the base callback: the handler is only ever given a wrapped reward when
            // success is true, otherwise null with the error passed through.
            ClaimReward(rewardID, delegate(bool success, RequestError error, RewardClaimData reward) 
            {
                if (success)
                {
                    GameRewardClaimData GameRewardClaimData = new GameRewardClaimData(itemLibrary, reward);
                    claimRewardHandler(success, error, GameRewardClaimData);
                }
                else
                {
                    claimRewardHandler(success, error, null);
                }

            });
        }

        /// <summary>
        /// Automates the claim gear logic
        /// </summary>
        /// <param name="leaderboardId"></param>
        /// <param name="callback"></param>
        public void ClaimLeaderboardRewards(string leaderboardId, GameClaimRewardHandler callback)
        {
            // Same wrapping as ClaimReward, applied to leaderboard claims; callback must not be
            // null, since it is invoked without a check.
            ClaimRewardsHandler weaveCallback = delegate(bool success, RequestError error, RewardClaimData reward)
            {
                if (success)
                {
                    GameRewardClaimData GameRewardClaimData = new GameRewardClaimData(itemLibrary, reward);
                    callback(success, error, GameRewardClaimData);
                }
                else
                {
                    callback(success, error, null);
                }

            };
            ClaimLeaderboardRewards(leaderboardId, weaveCallback);
        }

        /// <summary>
        /// Automates the claim gear logic
        /// </summary>
        /// <param name="achievementId"></param>
        /// <param name="callback"></param>
        public void ClaimAchievementRewards(string achievementdId, GameClaimRewardHandler callback)
        {
            // Same wrapping as ClaimReward, applied to achievement claims; callback is invoked
            // without a null check.
            ClaimRewardsHandler weaveCallback = delegate(bool success, RequestError error, RewardClaimData reward)
            {
                if (success)
                {
                    GameRewardClaimData GameRewardClaimData = new GameRewardClaimData(itemLibrary, reward);
                    callback(success, error, GameRewardClaimData);
                }
                else
                {
                    callback(success, error, null);
                }

            };
            ClaimAchievementRewards(achievementdId, weaveCallback);
        }

        /// <summary>
        /// Allows custom processing of data retrieved from the weave
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="success"></param>
        /// <param name="error"></param>
        /// <param name="reward"></param>
        protected override void ProcessRetrieveRewardsResult(RetrieveRewardsHandler callback, bool success, RequestError error, RewardClaimData[] reward)
        {

            // Only successful retrievals are validated, cached and saved; a failed retrieval goes
            // straight to the callback and raises no retrieved event.
            if (success)
            {
                // Delegate for ensuring the validated to rewards you are retreiving are up to date and valid
                // You can if needed Create a Custom validation process inside the ValidateRetrievedRewards method below
                Action<RewardClaimData[], bool> validateCallback = delegate(RewardClaimData[] validateRewards, bool validatedSuccessfully)
                {
                    // Rewards are cached and saved before anyone is notified, so listeners reading
                    // the cache see the validated set.
                    CacheRewards(validateRewards);
                    Save();

                    if (callback != null)
                    {
                        // The result reports failure if any tournament lookup failed, even though
                        // the request itself succeeded.
                        callback(success && validatedSuccessfully, error, validateRewards);
                    }

                    DispatchRewardsRetrievedEvent(success && validatedSuccessfully, error, validateRewards);

                };

                // The callback may run synchronously here or later, once each tournament lookup
                // has returned.
                ValidateRetrievedRewards(reward, validateCallback);
            }
            else if (callback != null)
            {
                callback(success, error, reward);
            }

        }

        /// <summary>
        /// Ability to manually override base scripts removal of invalid rewards
        /// </summary>
        protected override void RemoveInvalidatedRewards()
        {
            // Walks backwards so removing an element does not shift the ones still to be visited.
            for (int i = rewards.Count - 1; i >= 0; i--)
            {
                RewardClaimData reward = rewards[i];
                // Rewards without a tournament ID are left for the base class to judge.
                if (!string.IsNullOrEmpty(reward.TournamentID))
                {
                    Tournament tournament = tournamentService.GetTournament(reward.TournamentID);
                    // A reward is dropped when its tournament is unknown or no longer holds the
                    // reward's leaderboard.
                    if (tournament == null || tournament.GetLeaderboard(reward.LeaderboardID) == null)
                    {
                        rewards.Remove(reward);
                    }
                }

            }
            // Runs after the tournament check so the base rules see the already pruned list.
            base.RemoveInvalidatedRewards();
        }

        /// <summary>
        /// Allows your to create custom validation
        /// The logic below handles rewards in the base class since they can maintain their validity as long as there
        /// is a tournament with an id associated to a reward
        /// </summary>
        /// <param name="rewards"></param>
        /// <param name="completeCallback"></param>
        private void ValidateRetrievedRewards(RewardClaimData[] rewards, Action<RewardClaimData[], bool> completeCallback)
        {
            // validatingRewards counts pending items; completeCallback fires when it reaches zero.
            List<RewardClaimData> validatedRewards = new List<RewardClaimData>();
            List<RewardClaimData> validatingRewards = new List<RewardClaimData>(rewards);
            bool validatedSuccessfully = true;

            // With an empty input the loop never runs, so the callback must be raised here.
            if (validatingRewards.Count == 0)
            {
                completeCallback(validatedRewards.ToArray(), validatedSuccessfully);
            }


            foreach (RewardClaimData reward in rewards)
            {
                if (!string.IsNullOrEmpty(reward.TournamentID))
                {
                    Tournament tournament = tournamentService.GetTournament(reward.TournamentID);
                    if (tournament == null || tournament.GetLeaderboard(reward.LeaderboardID) == null)
                    {
                        // Fetches the tournament within one day either side of the reward's
                        // generation time, e.g. generated at noon on a day, searched from noon the
                        // day before to noon the day after.
                        tournamentService.RetrieveTournamentDataByDate(reward.TournamentID, reward.TimeGenerated.Subtract(TimeSpan.FromDays(1)), reward.TimeGenerated.Add(TimeSpan.FromDays(1)), delegate(bool success, RequestError error) {
                            tournament = tournamentService.GetTournament(reward.TournamentID);
                            validatingRewards.Remove(reward);
                            // A successful fetch that still lacks the tournament or leaderboard
                            // drops the reward quietly; only a failed request marks the batch as
                            // not validated.
                            if (success && tournament != null && tournament.GetLeaderboard(reward.LeaderboardID) != null)
                            {
                                validatedRewards.Add(reward);
                            }
                            else if (!success)
                            {
                                validatedSuccessfully = false;
                            }

                            // Whichever lookup finishes last raises the completion callback.
                            if (validatingRewards.Count == 0)
                            {
                                completeCallback(validatedRewards.ToArray(), validatedSuccessfully);
                            }
                        });
                    }
                    else
                    {
                        validatingRewards.Remove(reward);
                        validatedRewards.Add(reward);
                        if (validatingRewards.Count == 0)
                        {
                            completeCallback(validatedRewards.ToArray(), validatedSuccessfully);
                        }
                    }

                }
                else
                {
                    // Rewards without a tournament are always kept.
                    validatingRewards.Remove(reward);
                    validatedRewards.Add(reward);
                    if (validatingRewards.Count == 0)
                    {
                        completeCallback(validatedRewards.ToArray(), validatedSuccessfully);
                    }
                }

            }

        }





    }
}
