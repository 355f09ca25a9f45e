/*
 * Keeps an in-memory map of achievements keyed by ID. The map is built at construction from
 * locally saved data and from the configured list, then refreshed from the achievement server.
 * Saved entries that still have a config are rebuilt first. Each config then either updates its
 * existing entry or adds a new one, with a flag that is true when the config's AppID is empty or
 * equals this app's ID. Server progress is merged in by UpdateAchievementProgress, which also
 * creates entries for IDs only the server knows. Every achievement passes through AddAchievement,
 * so its updates are saved to the data packet and optionally sent to the server, and its
 * completions are re-raised as service events.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using Sticky.Utils.Weave;
using UnityEngine;
using SLinq;

namespace Sticky.Utils.Weave{
	/// <summary>
	/// Service the rest of the code queries for achievements. Each entry is owned by the
	/// Achievements map, and the service is subscribed to its update and completion events.
	/// </summary>
	public class AchievementService : IService
	{
        /// <summary>
        /// Re-raised from any tracked achievement's own completion event, with the same
        /// retrievedFromServer flag.
        /// </summary>
        public event AchievementCompletedHandler AchievementCompletedEvent;
		/// <summary>
		/// Raised only after the server reports success for progress sent while the achievement was
		/// already completed.
		/// </summary>
		public event Action< Achievement > AchievementCompletionProcessedOnServerEvent;
		/// <summary>
		/// Raised only for a successful retrieval, before the caller's own callback runs.
		/// </summary>
		public event RetrieveAchievementsHandler AchievementProgressRetrievedEvent;

		public delegate void GetAchievementHandler(bool success, AchievementConfigData score);
		public delegate void SubmitAchievementHandler(bool success);
		private const string ACHIEVEMENT_PROGRESS = "progress";

		public IAchievementServer Server { get { return server; } }

        private IAchievementServer server;

        private DataPacket achievementData;
        private LocalDataManager localDataManager;
        private ConfigDataAchievements configDatachievements;

        /// <summary>
        /// Keyed by AchievementID. Dictionary.Add throws on a duplicate key, so every path that
        /// adds an entry checks ContainsKey first or builds from distinct IDs.
        /// </summary>
        private Dictionary<string, Achievement> Achievements;

        /// <summary>
        /// Set only after a successful retrieval, so each UpdateState call tries again until one
        /// succeeds.
        /// </summary>
        private bool retrievedAchievements = false;
        private string appID;

		public AchievementService(ConfigDataAchievements config, IAchievementServer server, DataPacket achievementData, LocalDataManager localDataManager, string appID)
		{
			configDatachievements = config;
            this.achievementData = achievementData;
			this.localDataManager = localDataManager;
            this.server = server;

			this.appID = appID;

			this.Achievements = new Dictionary<string, Achievement>();

			// First pass: rebuild achievements from saved data, but only for IDs that still have a
			// config.
			string[] achievementKeys = this.achievementData.GetKeys();
			foreach(string key in achievementKeys)
			{
				AchievementConfig achievementConfig = configDatachievements.GetConfig(key);
				// Saved data whose ID has no config is skipped here; it can still come back later
				// as a server-only entry in UpdateAchievementProgress.
				if(achievementConfig == null)
				{
					continue;
				}

				Sprite image = config != null ? achievementConfig.Image : null;
				StringItem title = config != null ? achievementConfig.Title : null;
				StringItem description = config != null ? achievementConfig.Description : null;

				Achievement achievement = new Achievement(
					this.achievementData.GetDataContainer(key, null, false),
					image,
					title,
					description
					);

				AddAchievement(key, achievement);
			}

			// Second pass: every configured achievement ends up in the map, either merged into the
			// saved entry or created fresh.
			foreach(AchievementConfig localConfig in configDatachievements.AchievementsConfig)
			{
				if(this.Achievements.ContainsKey(localConfig.AchievementID) == true)
				{
					this.Achievements[localConfig.AchievementID].SetFromConfig(localConfig, string.IsNullOrEmpty(localConfig.AppID) || localConfig.AppID == this.appID, false);
				}
				else
				{
					Achievement achievement = new Achievement(localConfig, string.IsNullOrEmpty(localConfig.AppID) || localConfig.AppID == this.appID);

					AddAchievement(localConfig.AchievementID, achievement);
				}
			}

			// Sends any queued server updates and, because nothing has been retrieved yet, starts
			// the first progress download.
			UpdateState();
		}

        /// <summary>
        /// Returns the lowest-tier achievement of this type that isn't completed. When every tier
        /// is completed, it returns the highest tier instead. Example: tiers 1, 2, 3 with only tier
        /// 1 completed returns tier 2; with all three completed it returns tier 3.
        /// </summary>
        public Achievement GetCurrentActiveAchievementForTypeOrNull(string achievementType)
        {
            List<Achievement> achievementList = GetListOfAchievementTypeOrNull(achievementType);
            if (achievementList != null)
            {
                Achievement firstAchievement = achievementList.Where(x => x.HasBeenCompleted == false).FirstOrDefault();
                if (firstAchievement != null)
                {
                    // Found an achievement that hasn't been unlocked yet
                    return firstAchievement;
                }
                else
                {
                    // All the achievements of this type have already been unlocked
                    // return the last
                    Achievement lastAchievement = achievementList.Last();
                    if (lastAchievement != null)
                    {
                        return lastAchievement;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Collects achievements whose Config has this AchievementType, in ascending
        /// AchievementTier order. Entries without a Config are excluded. The type "None" returns
        /// null, because those achievements aren't treated as a tiered series.
        /// </summary>
        public List<Achievement> GetListOfAchievementTypeOrNull(string achievementType)
        {
            if (achievementType == ("None"))
            {
                return null;
            }

            var achievementDictList = this.Achievements
                .Where(x => x.Value != null && x.Value.Config != null && x.Value.Config.AchievementType == achievementType)
                .ToList();

            if (achievementDictList != null)
            {
                var achievementList = achievementDictList.ConvertAll(x => x.Value)
                    .ToList();

                return achievementList
                    .OrderBy(x => x.Config.AchievementTier)
                    .ToList();
            }

            return null;
        }

		public Achievement GetAchievement(string id)
		{
			if(this.Achievements.ContainsKey(id) == true)
			{
				return this.Achievements[id];
			}

			return null;
		}

        /// <summary>
        /// Builds a list holding one entry per tiered type (its current active tier), followed by
        /// every achievement of type "None". Types appear in the order the dictionary first yields
        /// them.
        /// </summary>
        public List<Achievement> GetSortedAchievements()
        {
            List<Achievement> returnAchievements = new List<Achievement>();
            // Remembers which types have already contributed, so each tiered type adds exactly one
            // entry.
            List<string> achievementTypes = new List<string>();

            foreach (KeyValuePair<string, Achievement> kvp in this.Achievements)
            {
                if (kvp.Value.Config != null &&
                    kvp.Value.Config.AchievementType != ("None") &&
                    achievementTypes.Contains(kvp.Value.Config.AchievementType) == false)
                {
                    returnAchievements.Add(GetCurrentActiveAchievementForTypeOrNull(kvp.Value.Config.AchievementType));

                    achievementTypes.Add(kvp.Value.Config.AchievementType);
                }
            }

            var tempAchievementList = this.Achievements
                .Where(x => x.Value != null && x.Value.Config != null && x.Value.Config.AchievementType == ("None"))
                .ToList();

            if(tempAchievementList != null)
            {
                tempAchievementList.ForEach(x =>
                {
                    returnAchievements.Add(x.Value);

                });
            }

            return returnAchievements;
        }

		/// <summary>
		/// Orders achievements by where their Config sits in the configured array, so the result
		/// follows the asset's order rather than the dictionary's.
		/// </summary>
		public List<Achievement> GetAchievements()
		{
			var achievementList = this.Achievements.Values
				.ToList();

			achievementList = achievementList
				.OrderBy(x => this.configDatachievements.AchievementsConfig.IndexOf(x.Config))
				.ToList();

			return (achievementList);
		}

		/// <summary>
		/// Same ordering as GetAchievements, restricted to achievements flagged as cross-app.
		/// </summary>
		public List<Achievement> GetCrossAppAchievements()
		{
			var achievementList = this.Achievements.Values
				.ToList();

			achievementList = achievementList.FindAll(x => x.IsCrossAppAchievement == true);

			achievementList = achievementList
				.OrderBy(x => this.configDatachievements.AchievementsConfig.IndexOf(x.Config))
				.ToList();
			
			return (achievementList);
		}

		/// <summary>
		/// Wraps the caller's callback. On success it first marks retrieval done, merges the
		/// progress and raises the retrieved event. The caller's callback then always runs with the
		/// same arguments, whether the request succeeded or failed, so it must not be null.
		/// </summary>
		public void RetrieveAchievements(RetrieveAchievementsHandler callback)
		{
			RetrieveAchievementsHandler retrieveAchievementsCompleteHandler = (success, error, progress) =>
			{
				if(success == true)
				{
					this.retrievedAchievements = true;
					UpdateAchievementProgress(progress);

					if(this.AchievementProgressRetrievedEvent != null) { AchievementProgressRetrievedEvent(success, error, progress); }
				}

				callback(success, error, progress);
			};

			this.server.RetrieveAchievementData(retrieveAchievementsCompleteHandler);
		}

		/// <summary>
		/// Meant to be called repeatedly. It flushes the server's queue every time, but requests
		/// progress only until one retrieval has succeeded.
		/// </summary>
		public void UpdateState()
		{
            server.ProcessQueue();

            if (retrievedAchievements == false)
            {
                // The empty callback is enough because the wrapper in RetrieveAchievements already
                // merges the results.
                RetrieveAchievements((bool retrieveSuccess, RequestError error, AchievementServerData[] progress) =>
                {
				});
			}
		}

		/// <summary>
		/// Subscribes to the achievement's events before storing it, so no entry sits in the map
		/// without its save and sync hooks.
		/// </summary>
		private void AddAchievement(string key, Achievement achievement)
		{
			achievement.AchievementUpdatedEvent += OnAchievementUpdatedEvent;
			achievement.AchievementCompletedEvent += OnAchievementCompletedEvent;

			this.Achievements.Add(key, achievement);
		}

		/// <summary>
		/// Merges server progress into the map. Known IDs have their queued, unsent increments
		/// added on top. Example: server progress 7 with 3 queued increments and goal 10 sets the
		/// value 10, but the completed flag is false because it compares only the server's 7
		/// against the goal.
		/// </summary>
		private void UpdateAchievementProgress(AchievementServerData[] progress)
		{
			List<Achievement> updatedAchievements = new List<Achievement>();

			foreach(AchievementServerData achievementProgress in progress)
			{
                if (this.Achievements.ContainsKey(achievementProgress.AchievementID) == true)
                {
                    int queuedIncrements = this.server.GetQueuedIncrementsUpdates(achievementProgress.AchievementID);
                    int updatedProgressValue = (achievementProgress.Progress + queuedIncrements);

                    Achievement achievement = this.Achievements[achievementProgress.AchievementID];
					achievement.SetFromServerData(achievementProgress, updatedProgressValue, achievementProgress.Progress >= achievementProgress.Goal);
                    updatedAchievements.Add(achievement);
                }
                else
                {
                    // An ID the client doesn't track is built from the server data. The config is
                    // used only for image, text and LowerIsBetter, and only the first reward from
                    // the server is kept.
                    AchievementConfig config = this.configDatachievements.GetConfig(achievementProgress.AchievementID);

                    Sprite image = config != null ? config.Image : null;
                    string achievementID = achievementProgress.AchievementID;
                    StringItem title = config != null ? config.Title : null;
                    StringItem description = config != null ? config.Description : null;
                    int goal = achievementProgress.Goal;
                    RewardData reward = new RewardData(new WeaveItem[] { new WeaveItem(achievementProgress.Rewards[0].WeaveItem.ItemType, achievementProgress.Rewards[0].WeaveItem.Quantity) }, achievementProgress.Rewards[0].AppID);
                    int progressValue = achievementProgress.Progress;
                    string achievementAppId = achievementProgress.AppID;
                    // Marked cross-app whenever the server's app ID differs from this service's
                    // app ID.
                    bool isCrossAppAchievement = this.appID != achievementProgress.AppID;
                    bool lowerIsBetter = (config != null ? config.LowerIsBetter : false);

                    Achievement achievement = new Achievement(image, achievementID, title, description, goal, reward, progressValue, achievementAppId, isCrossAppAchievement, lowerIsBetter);

                    AddAchievement(achievementID, achievement);
					updatedAchievements.Add(achievement);
                }
            }

			// All merged entries are saved together, so the data packet is written once per
			// retrieval.
			SaveAchievement(updatedAchievements.ToArray());
		}

		/// <summary>
		/// Every update is saved locally first; it is sent to the server only when syncToServer is
		/// true.
		/// </summary>
		private void OnAchievementUpdatedEvent(Achievement achievement, int progress, bool isIncrement, bool syncToServer = true)
		{
			SaveAchievement(achievement);

			if(syncToServer == true)
			{
				SendProgress(achievement, progress, isIncrement);
			}
		}

		private void SendProgress(Achievement achievement, int progress, bool isIncrement)
		{
			SubmitAchievementProgressHandler onCompleteCallback = (success, error) =>
			{
				// Checks completion when the server responds, not when the request was sent.
				if(achievement.HasBeenCompleted == true && success == true)
				{
					if(AchievementCompletionProcessedOnServerEvent != null) { AchievementCompletionProcessedOnServerEvent(achievement); }
				}
			};

			server.SendAchievementData(achievement.AchievementID, progress, isIncrement, onCompleteCallback);
		}

		/// <summary>
		/// Writes each achievement into its own container in the shared packet, then saves the
		/// packet once. The packet is saved even when the array is empty.
		/// </summary>
		private void SaveAchievement(params Achievement[] achievements)
		{
			foreach(Achievement achievement in achievements)
			{
				DataContainer container = achievementData.GetDataContainer(achievement.AchievementID, null, true);
				// Cleared first, so keys an achievement no longer writes don't linger in the saved
				// data.
				container.Clear();

				achievement.Save(container);
			}

			localDataManager.Save(achievementData);
		}

		private void OnAchievementCompletedEvent(Achievement achievement, bool retrievedFromServer)
		{
			if(AchievementCompletedEvent != null) { AchievementCompletedEvent(achievement, retrievedFromServer); }
		}
    }
}
