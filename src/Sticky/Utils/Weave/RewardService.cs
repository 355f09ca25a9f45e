/*
 * Keeps a local, persisted cache of reward entries, each a set of item rewards linked to an
 * achievement or to a tournament leaderboard, and keeps it in step with the server through
 * WeaveRequestService. Retrieval fetches the full reward list, merges it into the cache with
 * CacheRewards and saves, and concurrent retrieval calls share one request whose result reaches
 * every queued callback. Claims go to per-reward, per-leaderboard or per-achievement endpoints and
 * update the cached items' claimed flags. Each request is retried at most once, and only after
 * WeaveRequestErrorResolver reports that it resolved the first error. Tournament endings,
 * achievement progress and achievement completions from the injected services trigger refetches or
 * local updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Weave {
    /// <summary>
    /// Holds the reward cache in the protected rewards list and mirrors the whole list into
    /// rewardData each time Save runs, so the packet handed to LocalDataManager matches memory
    /// after every mutating step that saves.
    /// </summary>
    public class RewardService : IRewardService, IService {
        /// <summary>
        /// Raised after a successful claim by reward ID or by achievement ID, after the caller's
        /// callback has run; a leaderboard claim does not raise it.
        /// </summary>
        public event Action<RewardClaimData> RewardClaimedEvent;
        /// <summary>
        /// Raised only for a successful retrieval, after the result has been merged and saved, or
        /// directly through DispatchRewardsRetrievedEvent.
        /// </summary>
        public event RewardsRetrievedHandler RewardsRetrievedEvent;
        /// <summary>
        /// Starts with an empty handler, so ProcessAchievementProgress can invoke it without a null
        /// check even when nobody has subscribed.
        /// </summary>
        public event Action AchievementRewardsUpdatedEvent = () => { };

        /// <summary>
        /// Time.realtimeSinceStartup recorded when the latest retrieval attempt began, retries
        /// included; float.MinValue until the first retrieval starts.
        /// </summary>
        public float LastCheckedTime {
            get { return lastCheckedTime; }
        }

        /// <summary>
        /// Becomes true on the first successful retrieval and is never set back to false for the
        /// life of this instance.
        /// </summary>
        public bool RetrievedThisSession {
            get { return retrievedThisSession; }
        }

        private float lastCheckedTime = float.MinValue;
        private bool retrievedThisSession;

        private WeaveRequestService weaveRequestService;
        private WeaveRequestErrorResolver weaveRequestErrorResolver;
        private LocalDataManager localDataManager;
        private DataPacket rewardData;
        protected TournamentService tournamentService;
        private AchievementService achievementService;
        private CoroutineService coroutineService;

        /// <summary>
        /// The cache itself, in the order entries were loaded or appended. Lookups return the first
        /// match in this order, and entries can share an achievement or leaderboard ID because
        /// claiming appends new entries.
        /// </summary>
        protected List<RewardClaimData> rewards = new List<RewardClaimData>();
        /// <summary>
        /// Callers waiting on the current retrieval; the list is drained in one go when that
        /// retrieval reaches its final result.
        /// </summary>
        private List<RetrieveRewardsHandler> retrieveCallbacks = new List<RetrieveRewardsHandler>();

        /// <summary>
        /// True from the start of a retrieval until its final result, so it stays true across a
        /// resolve-and-retry and new callers are only queued during that time.
        /// </summary>
        private bool isRetrievingRewards;

        /// <summary>
        /// Dependencies are stored before Load and RemoveInvalidatedRewards run, because pruning
        /// queries achievementService and Save writes through localDataManager.
        /// </summary>
        public RewardService(LocalDataManager localDataManager, DataPacket rewardData,
                             WeaveRequestService weaveRequestService, TournamentService tournamentService,
                             AchievementService achievementService, CoroutineService coroutineService,
                             WeaveRequestErrorResolver weaveRequestErrorResolver) {
            this.localDataManager = localDataManager;
            this.rewardData = rewardData;
            this.tournamentService = tournamentService;
            this.achievementService = achievementService;
            this.coroutineService = coroutineService;
            this.weaveRequestService = weaveRequestService;
            this.weaveRequestErrorResolver = weaveRequestErrorResolver;

            // Pruning needs the loaded list, so Load must come first; RemoveInvalidatedRewards
            // then saves even if nothing was removed.
            Load();
            RemoveInvalidatedRewards();

            // Event hooks are attached only after the cache is loaded and pruned, so a handler
            // never sees a half-built list.
            this.tournamentService.TournamentEndedEvent += OnTournamentEndedEvent;
            achievementService.AchievementProgressRetrievedEvent += OnAchievementProgressRetrievedEvent;
            achievementService.AchievementCompletionProcessedOnServerEvent +=
                OnAchievementCompletionProcessedOnServerEvent;
        }


        /// <summary>
        /// Coalesces callers onto one request. Example: A calls and a request starts; B calls while
        /// it is in flight, so B is queued and returns at once; when the result arrives A and B are
        /// each called once, in the order they were added.
        /// </summary>
        public virtual void RetrieveAvailableRewards(RetrieveRewardsHandler callback = null) {
            if (callback != null) {
                retrieveCallbacks.Add(callback);
            }

            // A request is already running; the callback queued above will be served by it.
            if (isRetrievingRewards) {
                return;
            }

            // The queue is copied and cleared before any callback runs, so a callback that starts
            // a new retrieval registers for the next round instead of being wiped or changing the
            // list being enumerated.
            RetrieveRewardsHandler retrieveCallback = (success, error, reward) => {
                List<RetrieveRewardsHandler> callbacks =
                    new List<RetrieveRewardsHandler>(retrieveCallbacks);
                retrieveCallbacks.Clear();

                foreach (RetrieveRewardsHandler cb in callbacks) {
                    cb(success, error, reward);
                }
            };
            PerformRetrieveAvailableRewards(retrieveCallback, false);
        }


        /// <summary>
        /// True when at least one available, unclaimed item sits in an entry carrying a tournament
        /// or leaderboard ID.
        /// </summary>
        public bool HasCachedTournamentRewards() {
            return GetCachedTournamentRewards().Count > 0;
        }

        /// <summary>
        /// Each public claim starts with isRetry false, which allows one resolve-and-retry before
        /// failure reaches the callback.
        /// </summary>
        public void ClaimReward(int rewardID, ClaimRewardsHandler callback) {
            PerformClaimReward(rewardID, callback, false);
        }

        public void ClaimLeaderboardRewards(string leaderboardID, ClaimRewardsHandler callback) {
            PerformClaimLeaderboardReward(leaderboardID, callback, false);
        }

        public void ClaimAchievementRewards(string achievementID, ClaimRewardsHandler callback) {
            PerformClaimAchievementRewards(achievementID, callback, false);
        }


        #region Getters

        /// <summary>
        /// Builds new RewardClaimData wrappers holding only items that are available and not yet
        /// claimed; entries left with no such items are dropped, and the cached entries themselves
        /// are not changed.
        /// </summary>
        public List<RewardClaimData> GetCachedUnclaimedRewards() {
            List<RewardClaimData> unclaimedRewards = new List<RewardClaimData>();
            foreach (RewardClaimData rewardsData in rewards) {
                List<RewardWeaveItem> unclaimedRewardWeaveItems = new List<RewardWeaveItem>();
                // An entry whose Rewards is null is treated as having no items.
                if (rewardsData.Rewards != null) {
                    foreach (RewardWeaveItem rewardWeaveItem in rewardsData.Rewards) {
                        if (rewardWeaveItem.RewardIsAvailable && !rewardWeaveItem.WasClaimed) {
                            unclaimedRewardWeaveItems.Add(rewardWeaveItem);
                        }
                    }
                }

                if (unclaimedRewardWeaveItems.Count > 0) {
                    unclaimedRewards.Add(new RewardClaimData(unclaimedRewardWeaveItems.ToArray(),
                                                             rewardsData.AchievementID, rewardsData.TournamentID, rewardsData.LeaderboardID,
                                                             rewardsData.TimeGenerated));
                }
            }

            return unclaimedRewards;
        }

        /// <summary>
        /// Keeps an entry if either its tournament ID or its leaderboard ID is non-empty; only
        /// entries missing both are removed.
        /// </summary>
        public List<RewardClaimData> GetCachedTournamentRewards() {
            List<RewardClaimData> unclaimedRewards = GetCachedUnclaimedRewards();
            unclaimedRewards.RemoveAll((x) => {
                return string.IsNullOrEmpty(x.TournamentID) && string.IsNullOrEmpty(x.LeaderboardID);
            });

            return unclaimedRewards;
        }

        /// <summary>
        /// Returns the first cached entry containing an item with this ID, or null; entries with
        /// null Rewards are skipped.
        /// </summary>
        public RewardClaimData GetCachedRewardClaimDataForRewardId(int rewardID) {
            foreach (RewardClaimData rewardClaimData in rewards) {
                if (rewardClaimData.Rewards != null) {
                    foreach (RewardWeaveItem rewardData in rewardClaimData.Rewards) {
                        if (rewardData.RewardID == rewardID) {
                            return rewardClaimData;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the cached item object itself, so setting its claimed flag changes the cache
        /// directly; the first match in list order wins.
        /// </summary>
        public RewardWeaveItem GetCachedRewardWeaveItem(int rewardID) {
            foreach (RewardClaimData rewardClaimData in rewards) {
                foreach (RewardWeaveItem rewardData in rewardClaimData.Rewards) {
                    if (rewardData.RewardID == rewardID) {
                        return rewardData;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Achievement-linked subset of the unclaimed view, so fully claimed or unavailable items
        /// are already excluded.
        /// </summary>
        public List<RewardClaimData> GetAllCachedAchievementRewards() {
            List<RewardClaimData> achievementRewards = GetCachedUnclaimedRewards();
            achievementRewards.RemoveAll((x) => {
                return string.IsNullOrEmpty(x.AchievementID);
            });
            return achievementRewards;
        }

        /// <summary>
        /// Returns the first entry with this achievement ID whatever its claim state, or null if
        /// none matches.
        /// </summary>
        public RewardClaimData GetCachedAchievementRewards(string achievementID) {
            foreach (RewardClaimData rewardData in rewards) {
                if (rewardData.AchievementID == achievementID) {
                    return rewardData;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first entry for this achievement that still has an item not marked claimed,
        /// ignoring RewardIsAvailable. Example: entries [A with all items claimed, A with one
        /// unclaimed] returns the second; if every A entry is fully claimed the result is null.
        /// </summary>
        public RewardClaimData GetCachedUnclaimedAchievementRewards(string achievementID) {
            foreach (RewardClaimData rewardData in rewards) {
                if (rewardData.AchievementID == achievementID) {
                    bool hasUnclaimedReward = false;
                    foreach (RewardWeaveItem rewardWeaveItem in rewardData.Rewards) {
                        if (!rewardWeaveItem.WasClaimed) {
                            hasUnclaimedReward = true;
                        }
                    }

                    if (hasUnclaimedReward) {
                        return rewardData;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// First entry with this leaderboard ID regardless of claim state, or null.
        /// </summary>
        public RewardClaimData GetCachedLeaderboardReward(string leaderboardID) {
            foreach (RewardClaimData rewardData in rewards) {
                if (rewardData.LeaderboardID == leaderboardID) {
                    return rewardData;
                }
            }

            return null;
        }

        /// <summary>
        /// Same rule as the achievement version: the first entry for this leaderboard with any item
        /// not marked claimed, else null.
        /// </summary>
        public RewardClaimData GetCachedUnclaimedLeaderboardRewards(string leaderboardID) {
            foreach (RewardClaimData rewardData in rewards) {
                if (rewardData.LeaderboardID == leaderboardID) {
                    bool hasUnclaimedReward = false;
                    foreach (RewardWeaveItem rewardWeaveItem in rewardData.Rewards) {
                        if (!rewardWeaveItem.WasClaimed) {
                            hasUnclaimedReward = true;
                        }
                    }

                    if (hasUnclaimedReward) {
                        return rewardData;
                    }
                }
            }

            return null;
        }

        #endregion


        #region RewardRetrieval

        /// <summary>
        /// Runs one attempt and decides what happens on failure. A first attempt that fails goes to
        /// the resolver; if it resolves, a second attempt runs with isRetry true and its result is
        /// final whatever it is; if not, the original failure is reported.
        /// </summary>
        private void PerformRetrieveAvailableRewards(RetrieveRewardsHandler callback, bool isRetry) {
            // Stamped on every attempt, so a retry moves LastCheckedTime forward too.
            lastCheckedTime = Time.realtimeSinceStartup;
            isRetrievingRewards = true;

            RetrieveRewardsHandler retrieveCallback = (retrieveSuccess, retrieveError, reward) => {
                if (retrieveSuccess || isRetry) {
                    // Combined with OR so a failed retry cannot clear a success recorded earlier
                    // in the session.
                    retrievedThisSession = retrievedThisSession || retrieveSuccess;
                    // Cleared before processing so a callback or event handler can start a fresh
                    // retrieval instead of being queued behind one that has already finished.
                    isRetrievingRewards = false;
                    ProcessRetrieveRewardsResult(callback, retrieveSuccess, retrieveError, reward);
                } else {
                    weaveRequestErrorResolver.ResolveError(retrieveError, success => {
                        if (success) {
                            PerformRetrieveAvailableRewards(callback, true);
                        } else {
                            // Resolution failed, so the first attempt's failure is the final
                            // result and the in-flight flag must be released here as well.
                            isRetrievingRewards = false;
                            ProcessRetrieveRewardsResult(callback, retrieveSuccess, retrieveError, reward);
                        }
                    });
                }
            };

            PerformRetrieveRewardsRequest(retrieveCallback);
        }

        #endregion


        #region RewardClaiming

        /// <summary>
        /// Same two-attempt pattern as retrieval: a failed first claim goes through the resolver
        /// and is repeated once with the same reward ID. The callback is called directly, so it has
        /// to be non-null.
        /// </summary>
        private void PerformClaimReward(int rewardID, ClaimRewardsHandler callback, bool isRetry) {
            ClaimRewardsHandler claimCallback = (claimSuccess, claimError, reward) => {
                if (claimSuccess || isRetry) {
                    callback(claimSuccess, claimError, reward);
                } else {
                    weaveRequestErrorResolver.ResolveError(claimError, resolveSuccess => {
                        if (resolveSuccess) {
                            PerformClaimReward(rewardID, callback, true);
                        } else {
                            // Resolution failed, so the caller receives the first attempt's own
                            // error.
                            callback(claimSuccess, claimError, reward);
                        }
                    });
                }
            };

            PerformClaimRewardRequest(rewardID, claimCallback);
        }

        /// <summary>
        /// Leaderboard claim with the same resolve-then-retry-once rule, retried with the same
        /// leaderboard ID.
        /// </summary>
        private void PerformClaimLeaderboardReward(string leaderboardID, ClaimRewardsHandler callback, bool isRetry) {
            ClaimRewardsHandler claimCallback = (success, error, reward) => {
                if (success || isRetry) {
                    callback(success, error, reward);
                } else {
                    weaveRequestErrorResolver.ResolveError(error, resolveSuccess => {
                        if (resolveSuccess) {
                            PerformClaimLeaderboardReward(leaderboardID, callback, true);
                        } else {
                            callback(success, error, reward);
                        }
                    });
                }
            };

            PerformClaimLeaderboardRewardRequest(leaderboardID, claimCallback);
        }

        /// <summary>
        /// Achievement claim with the same resolve-then-retry-once rule, retried with the same
        /// achievement ID.
        /// </summary>
        private void PerformClaimAchievementRewards(string achievementID, ClaimRewardsHandler callback, bool isRetry) {
            ClaimRewardsHandler claimCallback = (success, error, reward) => {
                if (success || isRetry) {
                    callback(success, error, reward);
                } else {
                    weaveRequestErrorResolver.ResolveError(error, resolveSuccess => {
                        if (resolveSuccess) {
                            PerformClaimAchievementRewards(achievementID, callback, true);
                        } else {
                            callback(success, error, reward);
                        }
                    });
                }
            };

            PerformClaimAchievementRewardRequest(achievementID, claimCallback);
        }

        #endregion


        #region RewardRetrieval processing

        /// <summary>
        /// On success merges the result into the cache, saves, raises RewardsRetrievedEvent and
        /// then calls the callback; on failure the cache is left untouched and only the callback
        /// runs. Subclasses can override this step.
        /// </summary>
        protected virtual void ProcessRetrieveRewardsResult(RetrieveRewardsHandler callback, bool success,
                                                            RequestError error, RewardClaimData[] reward) {
            if (success) {
                CacheRewards(reward);
                Save();

                if (RewardsRetrievedEvent != null) {
                    RewardsRetrievedEvent(success, error, reward);
                }
            }

            if (callback != null) {
                callback(success, error, reward);
            }
        }

        /// <summary>
        /// Drops achievement entries whose achievement the achievement service no longer returns;
        /// entries without an achievement ID are kept.
        /// </summary>
        protected virtual void RemoveInvalidatedRewards() {
            //check for invalidated rewards
            for (int i = rewards.Count - 1; i >= 0; i--) {
                // Walking backwards keeps the indices of entries not yet visited valid after a
                // removal.
                RewardClaimData reward = rewards[i];

                //check if its an achievement reward and if that achievement still exists in the service
                if (!string.IsNullOrEmpty(reward.AchievementID) &&
                    achievementService.GetAchievement(reward.AchievementID) == null) {
                    //if not then remove that reward
                    rewards.Remove(reward);
                }
            }

            Save();
        }
        #endregion


        #region Event handling

        /// <summary>
        /// Only tournaments the player took part in lead to a refetch, and that refetch waits 60
        /// seconds before running.
        /// </summary>
        private void OnTournamentEndedEvent(Tournament Tournament, bool playerParticipated) {
            if (playerParticipated) {
                coroutineService.StartCoroutine(DelayedRetrieveAvailableRewards(60), this,
                                                "DelayedRetrieveAvailableRewards");
            }
        }

        /// <summary>
        /// WaitForSeconds counts scaled game time, so a zero time scale holds the refetch back
        /// until time runs again.
        /// </summary>
        private System.Collections.IEnumerator DelayedRetrieveAvailableRewards(int delay) {
            yield return new WaitForSeconds(delay);
            RetrieveAvailableRewards();
        }


        /// <summary>
        /// Failed progress fetches leave the cache untouched.
        /// </summary>
        private void OnAchievementProgressRetrievedEvent(bool success, Error error,
                                                         AchievementServerData[] progress) {
            if (success) {
                ProcessAchievementProgress(progress);
            }
        }

        /// <summary>
        /// Acts only on achievements whose progress has reached the goal. An entry with unclaimed
        /// items is preferred, otherwise an existing fully claimed entry is reused rather than
        /// added again. Matching items only have their reward ID and claimed flag updated.
        /// </summary>
        private void ProcessAchievementProgress(AchievementServerData[] progress) {
            foreach (AchievementServerData achievement in progress) {
                // Example: progress 10 with goal 10 qualifies; 9 with goal 10 is skipped and its
                // cached entries are left alone.
                if (achievement.Progress >= achievement.Goal) {
                    //check if a local reward already exists for this achievement
                    RewardClaimData rewardData = GetCachedUnclaimedAchievementRewards(achievement.AchievementID) ??
                                                 GetCachedAchievementRewards(achievement.AchievementID);
                    // No entry exists for this achievement, so the server's item list becomes a
                    // new entry with empty tournament and leaderboard IDs, stamped with the
                    // current UTC time.
                    if (rewardData == null) {
                        //if not then create and add it
                        rewardData = new RewardClaimData(achievement.Rewards, achievement.AchievementID, string.Empty,
                                                         string.Empty, DateTime.UtcNow);
                        rewards.Add(rewardData);
                    } else {
                        //otherwise check if the item rewards match
                        foreach (RewardWeaveItem item in achievement.Rewards) {
                            //see if the local rewards even have this item
                            if (rewardData.Rewards != null && rewardData.Rewards.Contains(item)) {
                                //there's an existing local item
                                RewardWeaveItem localReward =
                                    rewardData.Rewards.Where(
                                        x => x.WeaveItem.Equals(item.WeaveItem)).FirstOrDefault();
                                //check if they match, if so then update the local reward details with the server one
                                if (localReward.WeaveItem.Equals(item.WeaveItem)) {
                                    //weave item stays the same obviously, so we just need to update
                                    //whether it has been claimed or not, and what its reward ID is
                                    localReward.SetRewardID(item.RewardID);
                                    localReward.SetWasClaimed(item.WasClaimed);
                                }
                            }
                        }
                    }

                    // Saves once for each completed achievement rather than once after the loop.
                    Save();
                }
            }

            // Raised after the loop even when no achievement qualified or the array was empty.
            AchievementRewardsUpdatedEvent();
        }

        /// <summary>
        /// A completion processed on the server starts a full retrieval, which joins any retrieval
        /// already in flight.
        /// </summary>
        private void OnAchievementCompletionProcessedOnServerEvent(Achievement achievement) {
            RetrieveAvailableRewards();
        }
        #endregion


        /// <summary>
        /// True only when the tournament exists, it has the leaderboard, and that leaderboard
        /// reports a generated reward; a missing tournament or leaderboard gives false.
        /// </summary>
        private bool CheckTournamentRewardWasGenerated(string tournamentID, string leaderboardID) {
            if (tournamentService.GetTournament(tournamentID) != null &&
                tournamentService.GetTournament(tournamentID).GetLeaderboard(leaderboardID) != null &&
                tournamentService.GetTournament(tournamentID).GetLeaderboard(leaderboardID).RewardWasGenerated) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends the request and hands its raw result to ProcessRetrieveRewardsRequestResult
        /// together with the retry-aware callback.
        /// </summary>
        private void PerformRetrieveRewardsRequest(RetrieveRewardsHandler callback) {
            weaveRequestService.PerformRequest("rewards/", true,
                                               result => {
                                                   ProcessRetrieveRewardsRequestResult(result, callback);
                                               }, null, true, new KeyValuePair<string, string>[0]);
        }

        /// <summary>
        /// Maps the response to an outcome: NOT_FOUND counts as success with no rewards; any other
        /// error fails with that error and an empty array; a total of 0 succeeds with no rewards; a
        /// missing or empty data array fails with INVALID_DATA and a null array. Note that an empty
        /// success still reaches CacheRewards, which then marks every cached item claimed.
        /// </summary>
        private void ProcessRetrieveRewardsRequestResult(WeaveRequestResult result, RetrieveRewardsHandler callback) {
            if (result.Error != null && result.Error.ErrorType == "NOT_FOUND") {
                callback(true, null, new RewardClaimData[0]);
                return;
            }

            if (result.Error != null) {
                callback(false, result.Error, new RewardClaimData[0]);
                return;
            }

            DataContainer responseContainer =
                DataContainerJSONSerializer.Deserialize(result.ResponseText);
            // GetInt defaults to -1, so a total that is absent or not an integer never counts as
            // zero here.
            if (responseContainer.ContainsKey("total") && responseContainer.GetInt("total", -1) == 0) {
                callback(true, null, new RewardClaimData[0]);
                return;
            }

            // Reached when total is missing or non-zero, so an empty data list here is treated as
            // a malformed response rather than as no rewards.
            if (!responseContainer.ContainsKey("data") ||
                responseContainer.GetDataContainerArray("data", new DataContainer[0], false).Length == 0) {
                callback(false, new RequestError("INVALID_DATA", result), null);
                return;
            }

            List<RewardClaimData> retrievedRewards = new List<RewardClaimData>();
            // The check above guarantees this array exists and has at least one element.
            DataContainer[] rewardsData = responseContainer.GetDataContainerArray("data", null, false);
            foreach (DataContainer data in rewardsData) {
                string achievementID = data.GetString("achievement_id", string.Empty);
                string tournamentID = data.GetString("tournament_id", string.Empty);
                string leaderboardID = data.GetString("leaderboard_id", string.Empty);
                string timeCreated = data.GetString("created_at", string.Empty);
                DateTime time;
                // A missing or unparsable created_at falls back to the current UTC time;
                // DateTime.TryParse reads the string with the current culture.
                if (!DateTime.TryParse(timeCreated, out time)) {
                    time = DateTime.UtcNow;
                }

                DataContainer[] rewardContainers = data.GetDataContainerArray("rewards", null, true);
                RewardWeaveItem[] rewardItems = new RewardWeaveItem[rewardContainers.Length];
                for (int i = 0; i < rewardContainers.Length; i++) {
                    DataContainer reward = rewardContainers[i];
                    // Absent fields fall back to ID -1, quantity -1, empty item and app IDs, and
                    // unclaimed.
                    int rewardID = reward.GetInt("id", -1);
                    string weaveID = reward.GetString("item", string.Empty);
                    int weaveQuantity = reward.GetInt("quantity", -1);
                    string appID = reward.GetString("app_id", string.Empty);
                    bool claimed = reward.GetBool("claimed", false);
                    rewardItems[i] = new RewardWeaveItem(rewardID, appID, claimed,
                                                         new WeaveItem(weaveID, weaveQuantity));
                }

                RewardClaimData claimData = new RewardClaimData(rewardItems, achievementID, tournamentID,
                                                                leaderboardID, time);
                retrievedRewards.Add(claimData);
            }

            callback(true, null, retrievedRewards.ToArray());
        }


        /// <summary>
        /// Two-pass merge of a server list into the cache. Entries match when both carry the same
        /// non-empty tournament and leaderboard IDs, or the same non-empty achievement ID. Pass one
        /// updates local items from the server; pass two adds what the server has and the cache
        /// lacks. Entries are never removed here, and the method does not save, so callers save
        /// afterwards.
        /// </summary>
        protected void CacheRewards(IEnumerable<RewardClaimData> newRewards) {

            //loop through the local rewards and see if any are there that weren't in the response
            //if so, this means they are already claimed
            foreach (RewardClaimData localReward in rewards) {
                // An item the server no longer lists is treated as already claimed. Example: local
                // achievement A has items 1 and 2 and the server's A has items 2 (unclaimed) and
                // 3; item 1 is marked claimed, item 2 copies the server's unclaimed flag, and item
                // 3 is added in pass two.
                bool weavesMatch = false;
                foreach (RewardClaimData newReward in newRewards) {
                    // Because && binds tighter than ||, this reads as (all four tournament and
                    // leaderboard IDs non-empty and equal pairwise) or (both achievement IDs
                    // non-empty and equal). An entry with a tournament ID but no leaderboard ID
                    // can therefore never match.
                    if (!string.IsNullOrEmpty(localReward.TournamentID) &&
                        !string.IsNullOrEmpty(localReward.LeaderboardID) &&
                        !string.IsNullOrEmpty(newReward.TournamentID) &&
                        !string.IsNullOrEmpty(newReward.LeaderboardID) &&
                        localReward.TournamentID == newReward.TournamentID &&
                        localReward.LeaderboardID == newReward.LeaderboardID ||
                        !string.IsNullOrEmpty(localReward.AchievementID) &&
                        !string.IsNullOrEmpty(newReward.AchievementID) &&
                        localReward.AchievementID == newReward.AchievementID) {
                        weavesMatch = true;
                        foreach (RewardWeaveItem localRewardItem in localReward.Rewards) {
                            bool rewardsFoundInNew = false;
                            foreach (RewardWeaveItem newRewardItem in newReward.Rewards) {
                                if (localRewardItem.RewardID == newRewardItem.RewardID) {
                                    rewardsFoundInNew = true;
                                    localRewardItem.SetWasClaimed(newRewardItem.WasClaimed);
                                    break;
                                }
                            }
                            if (!rewardsFoundInNew) {
                                localRewardItem.SetWasClaimed(true);
                            }
                        }
                    }
                }
                // No server entry matched, so every item in this local entry is marked claimed.
                if (!weavesMatch) {
                    foreach (RewardWeaveItem localRewardItem in localReward.Rewards) {
                        localRewardItem.SetWasClaimed(true);
                    }
                }
            }

            //then loop over the new rewards and see if any aren't in the cached rewards, if so then add them to the cache
            foreach (RewardClaimData newReward in newRewards) {
                // Runs after pass one, so items added here keep the claimed flag the server sent.
                bool weavesMatch = false;
                foreach (RewardClaimData localReward in rewards) {
                    if (!string.IsNullOrEmpty(localReward.TournamentID) &&
                        !string.IsNullOrEmpty(localReward.LeaderboardID) &&
                        !string.IsNullOrEmpty(newReward.TournamentID) &&
                        !string.IsNullOrEmpty(newReward.LeaderboardID) &&
                        localReward.TournamentID == newReward.TournamentID &&
                        localReward.LeaderboardID == newReward.LeaderboardID ||
                        !string.IsNullOrEmpty(localReward.AchievementID) &&
                        !string.IsNullOrEmpty(newReward.AchievementID) &&
                        localReward.AchievementID == newReward.AchievementID) {
                        weavesMatch = true;
                        // If this server entry matches several local entries, its missing items
                        // are added to each of them.
                        foreach (RewardWeaveItem newRewardItem in newReward.Rewards) {
                            bool rewardsFoundInLocal = false;
                            foreach (RewardWeaveItem localRewardItem in localReward.Rewards) {
                                if (newRewardItem.RewardID == localRewardItem.RewardID) {
                                    rewardsFoundInLocal = true;
                                    break;
                                }
                            }
                            if (!rewardsFoundInLocal) {
                                localReward.AddReward(newRewardItem);
                            }
                        }
                    }
                }
                // No local entry matched, so the server's entry object is appended to the cache as
                // is.
                if (!weavesMatch) {
                    rewards.Add(newReward);
                }
            }
        }

        #region RewardClaiming processing

        /// <summary>
        /// Claims one item by its reward ID; the raw result goes to
        /// ProcessClaimRewardRequestResult.
        /// </summary>
        private void PerformClaimRewardRequest(int rewardID, ClaimRewardsHandler callback) {
            weaveRequestService.PerformRequest("rewards/" + rewardID + "/claim", true,
                                               result => {
                                                   ProcessClaimRewardRequestResult(
                                                                                   result, rewardID, callback);
                                               }, null, true, new KeyValuePair<string, string>[0]);
        }

        /// <summary>
        /// NO_LONGER_AVAILABLE or NOT_FOUND marks the item claimed locally and reports
        /// REWARD_ALREADY_CLAIMED as a failure, which PerformClaimReward then hands to the resolver
        /// on a first attempt. Other errors pass through unchanged. A response with data records
        /// the claim; a response without data is treated like an already-claimed reward.
        /// </summary>
        private void ProcessClaimRewardRequestResult(WeaveRequestResult result, int rewardID,
                                                     ClaimRewardsHandler callback) {
            if (result.Error != null) {
                if (result.Error.ErrorType == "NO_LONGER_AVAILABLE" ||
                    result.Error.ErrorType == "NOT_FOUND") {
                    SetRewardClaimed(rewardID);
                    callback(false,
                             new RequestError("REWARD_ALREADY_CLAIMED", result),
                             null);
                    return;
                }
            }

            if (result.Error != null) {
                callback(false, result.Error, null);
                return;
            }

            DataContainer responseContainer =
                DataContainerJSONSerializer.Deserialize(result.ResponseText);
            DataContainer rewardData = responseContainer.GetDataContainer("data", null, false);
            if (rewardData != null) {
                ClaimRewardDataFromResponseData(rewardData);
                // ClaimRewardDataFromResponseData appends its new entry at the end, so this lookup
                // finds the earlier cached entry holding this ID when one exists, and the new
                // entry only otherwise.
                RewardClaimData claimData = GetCachedRewardClaimDataForRewardId(rewardID);
                // The caller hears the result before RewardClaimedEvent subscribers do.
                callback(true, null, claimData);
                if (RewardClaimedEvent != null) {
                    RewardClaimedEvent(claimData);
                }
                return;
            }

            // A response without data means no claim to record, so the item is marked claimed and
            // the caller gets the same already-claimed failure.
            SetRewardClaimed(rewardID);
            callback(false,
                     new RequestError("REWARD_ALREADY_CLAIMED", result), null);
        }


        /// <summary>
        /// Claims every reward of one leaderboard at once; the result is handled by
        /// ProcessClaimLeaderboardRewardRequestResult.
        /// </summary>
        private void PerformClaimLeaderboardRewardRequest(string leaderboardID,
                                                          ClaimRewardsHandler callback) {
            weaveRequestService.PerformRequest("rewards/leaderboards/" + leaderboardID + "/claim/", true,
                                               result => {
                                                   ProcessClaimLeaderboardRewardRequestResult(
                                                                                              result, leaderboardID, callback);
                                               }, null, true, new KeyValuePair<string, string>[0]);
        }

        /// <summary>
        /// On success the cache is not changed and no event is raised; the caller receives the
        /// first cached entry for this leaderboard that still has unclaimed items, which can be
        /// null.
        /// </summary>
        private void ProcessClaimLeaderboardRewardRequestResult(WeaveRequestResult result, string leaderboardID,
                                                                ClaimRewardsHandler callback) {
            if (result.Error != null) {
                if (result.Error.ErrorType == "NO_LONGER_AVAILABLE" ||
                    result.Error.ErrorType == "NOT_FOUND") {
                    SetLeaderboardRewardsClaimed(leaderboardID);
                    callback(false,
                             new RequestError("REWARD_ALREADY_CLAIMED", result),
                             null);
                    return;
                }
            }

            if (result.Error != null) {
                callback(false, result.Error, null);
                return;
            }

            DataContainer responseContainer =
                DataContainerJSONSerializer.Deserialize(result.ResponseText);
            DataContainer rewardData = responseContainer.GetDataContainer("data", null, false);
            if (rewardData != null) {
                RewardClaimData claimData = GetCachedUnclaimedLeaderboardRewards(leaderboardID);
                callback(true, null, claimData);
                return;
            }

            // No data in the response, so every item of the leaderboard's first cached entry is
            // marked claimed and the caller gets REWARD_ALREADY_CLAIMED.
            SetLeaderboardRewardsClaimed(leaderboardID);
            callback(false,
                     new RequestError("REWARD_ALREADY_CLAIMED", result), null);
        }


        /// <summary>
        /// Claims every reward of one achievement at once; the result is handled by
        /// ProcessClaimAchievementRewardRequestResult.
        /// </summary>
        private void PerformClaimAchievementRewardRequest(string achievementID,
                                                          ClaimRewardsHandler callback) {
            weaveRequestService.PerformRequest("rewards/achievements/" + achievementID + "/claim", true,
                                               result => {
                                                   ProcessClaimAchievementRewardRequestResult(result,
                                                                                              achievementID, callback);
                                               }, null, true, new KeyValuePair<string, string>[0]);
        }

        /// <summary>
        /// Same error mapping as the other claims, but on success the caller and RewardClaimedEvent
        /// receive the new entry built from the response rather than a cached lookup.
        /// </summary>
        private void ProcessClaimAchievementRewardRequestResult(WeaveRequestResult result, string achievementID,
                                                                ClaimRewardsHandler callback) {
            if (result.Error != null) {
                if (result.Error.ErrorType == "NO_LONGER_AVAILABLE" ||
                    result.Error.ErrorType == "NOT_FOUND") {
                    SetAchievementRewardClaimed(achievementID);
                    callback(false,
                             new RequestError("REWARD_ALREADY_CLAIMED", result), null);
                    return;
                }
            }

            if (result.Error != null) {
                callback(false, result.Error, null);
                return;
            }

            DataContainer responseContainer =
                DataContainerJSONSerializer.Deserialize(result.ResponseText);
            DataContainer rewardData = responseContainer.GetDataContainer("data", null, false);
            if (rewardData != null) {
                RewardClaimData claimData = ClaimRewardDataFromResponseData(rewardData);
                callback(true, null, claimData);
                if (RewardClaimedEvent != null) {
                    RewardClaimedEvent(claimData);
                }
                return;
            }

            SetAchievementRewardClaimed(achievementID);
            callback(false,
                     new RequestError("REWARD_ALREADY_CLAIMED", result), null);
        }

        /// <summary>
        /// Turns a claim response into a new cached entry whose items are all claimed. Example: the
        /// response lists IDs 5 and 9 and only 5 is cached; item 5 is the cached object, now
        /// claimed in both its old entry and the new one, while 9 becomes a new claimed item with
        /// an empty app ID. The entry is appended and saved before it is returned.
        /// </summary>
        private RewardClaimData ClaimRewardDataFromResponseData(DataContainer data) {
            string achievementID = data.GetString("achievement_id", string.Empty);
            string tournamentID = data.GetString("tournament_id", string.Empty);
            string leaderboardID = data.GetString("leaderboard_id", string.Empty);
            string timeCreated = data.GetString("created_at", string.Empty);
            DateTime time;
            // Same fallback as retrieval: a missing or unparsable timestamp becomes the current
            // UTC time.
            if (!DateTime.TryParse(timeCreated, out time)) {
                time = DateTime.UtcNow;
            }

            DataContainer[] rewardContainers = data.GetDataContainerArray("rewards", null, false);

            List<RewardWeaveItem> rewardItems = new List<RewardWeaveItem>();
            foreach (DataContainer reward in rewardContainers) {
                int rewardID = reward.GetInt("id", -1);
                string weaveID = reward.GetString("item", string.Empty);
                int weaveQuantity = reward.GetInt("quantity", -1);

                // Reusing the cached object keeps the old entry and the new one pointing at the
                // same item, so both report the claim.
                RewardWeaveItem rewardItem = GetCachedRewardWeaveItem(rewardID);
                if (rewardItem != null && rewardItem.RewardID == rewardID) {
                    rewardItem.SetWasClaimed(true);
                } else {
                    rewardItem = new RewardWeaveItem(rewardID, string.Empty,
                                                     true,
                                                     new WeaveItem(weaveID, weaveQuantity));
                }

                rewardItems.Add(rewardItem);
            }

            RewardClaimData claimData = new RewardClaimData(rewardItems.ToArray(),
                                                            achievementID, tournamentID,
                                                            leaderboardID, time);
            rewards.Add(claimData);
            Save();

            return claimData;
        }

        #endregion

        /// <summary>
        /// Rebuilds the cache from the packet's data array, defaulting to an empty array; each
        /// element goes through the RewardClaimData constructor that reads a DataContainer.
        /// </summary>
        private void Load() {
            rewards.Clear();

            DataContainer[] rewardsData = rewardData.GetDataContainerArray("data", new DataContainer[0], false);
            if (rewardsData != null) {
                foreach (DataContainer data in rewardsData) {
                    rewards.Add(new RewardClaimData(data));
                }
            }
        }

        /// <summary>
        /// Marks every item of the first entry for this leaderboard as claimed, whatever its
        /// current state; if there is no such entry it returns without saving.
        /// </summary>
        private void SetLeaderboardRewardsClaimed(string leaderboardID) {
            RewardClaimData claimData = GetCachedLeaderboardReward(leaderboardID);
            if (claimData == null) {
                return;
            }

            foreach (RewardWeaveItem rewardData in claimData.Rewards) {
                rewardData.SetWasClaimed(true);
            }

            Save();
        }

        /// <summary>
        /// Marks the single cached item with this ID as claimed and saves; an unknown ID returns
        /// without saving.
        /// </summary>
        private void SetRewardClaimed(int rewardID) {
            RewardWeaveItem reward = GetCachedRewardWeaveItem(rewardID);
            if (reward == null) {
                return;
            }


            if (reward.RewardID != rewardID) {
                RewardClaimData claimData = new RewardClaimData(new RewardWeaveItem[0], string.Empty,
                                                                string.Empty, string.Empty, DateTime.UtcNow);
                rewards.Add(claimData);
            } else {
                reward.SetWasClaimed(true);
            }

            Save();
        }

        /// <summary>
        /// Uses the unclaimed lookup, so the entry that still has open items is the one marked, not
        /// an older fully claimed entry with the same ID.
        /// </summary>
        private void SetAchievementRewardClaimed(string achievementID) {
            RewardClaimData claimData = GetCachedUnclaimedAchievementRewards(achievementID);
            if (claimData == null) {
                return;
            }

            foreach (RewardWeaveItem rewardData in claimData.Rewards) {
                rewardData.SetWasClaimed(true);
            }

            Save();
        }

        /// <summary>
        /// Rewrites the whole data array from the current list on every call, in the same shape
        /// Load reads back, and hands the packet to LocalDataManager.
        /// </summary>
        protected void Save() {
            List<DataContainer> packets = new List<DataContainer>();
            foreach (RewardClaimData rewardData in rewards) {
                DataContainer packet = new DataContainer();
                rewardData.Save(packet);
                packets.Add(packet);
            }

            rewardData.Set("data", packets.ToArray());
            localDataManager.Save(rewardData);
        }

        /// <summary>
        /// Lets subclasses raise RewardsRetrievedEvent without running the merge and save that
        /// ProcessRetrieveRewardsResult performs.
        /// </summary>
        protected void DispatchRewardsRetrievedEvent(bool success, RequestError error,
                                                     RewardClaimData[] reward) {
            if (RewardsRetrievedEvent != null) {
                RewardsRetrievedEvent(success, error, reward);
            }
        }

    }
}
