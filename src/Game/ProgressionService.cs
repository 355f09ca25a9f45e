/*
 * Tracks kiss-based player levels. The kiss total is summed by the StatLogger over all stats of
 * type "TotalKissesReceived". The zero-based level index, a saved kiss snapshot and a
 * level-up-notified flag live in a DataPacket saved through LocalDataManager. Levels are ordered
 * cumulative thresholds: the entry at the index is the next target, and the one before it marks
 * where the current level began. Kiss stat changes raise progress updates and, once per crossing,
 * a level-up-available event, but the index only advances in PerformLevelUp, which returns that
 * level's rewards, saves and raises LevelUpPerformedEvent.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using Sticky.Utils.Data;
using UnityEngine;
using Sticky.Utils.Weave;

namespace Game
{
	public class ProgressionService : IService
	{
		public delegate void LevelUpHandler(int level, WeaveItem[] rewards);
		/// <summary>
		/// Each event starts with an empty delegate so it can be raised without a null check.
		/// </summary>
		public event LevelUpHandler LevelUpAvailableEvent = delegate {};
		public event LevelUpHandler LevelUpPerformedEvent = delegate {};

		public delegate void ProgressUpdatedHandler(int oldKisses, int newKisses, float progressToNextLevel);
		public event ProgressUpdatedHandler ProgressUpdatedEvent = delegate {};

        /// <summary>
        /// Counts consecutive reachable levels from the current index and stops at the first unmet
        /// threshold; with thresholds 10, 25, 50, index 0 and 30 kisses, it returns 2.
        /// </summary>
        public int NumLevelUpsAvailable
        {
            get 
            {
                int totalKisses = (int)statLogger.GetTotalForStatsOfType("TotalKissesReceived");
                int numLevelUps = 0;

                for (int i = level; i < progressLevels.Length; i++) 
                {
                    ProgressLevel curProgressLevel = progressLevels[i];

                    if(curProgressLevel.TotalKissesRequired <= totalKisses)
                    {
                        numLevelUps++;
                    }
                    else
                    {
                        return numLevelUps;
                    }
                }
                
                return numLevelUps;
            }
        }

        /// <summary>
        /// One-based level for display: index 0 is level 1.
        /// </summary>
        public int Level
        {
            get
            {
                return level + 1;
            }
        }

        /// <summary>
        /// Zero-based index of the next level to reach; it equals progressLevels.Length once every
        /// level is done, which is the case the Length checks below guard against.
        /// </summary>
        private int level
        {
            get
            {
                return progressData.GetInt("level");
            }
            set
            {
                progressData.Set("level", value);
            }
        }

        public int LastSavedProgressAmount
        {
            get
            {
                return lastSavedProgressAmount;
            }
        }

        /// <summary>
        /// Every write saves the whole packet immediately.
        /// </summary>
        private int lastSavedProgressAmount
        {
            get
            {
                return progressData.GetInt("lastSavedProgressAmount");
            }
            set
            {
                progressData.Set("lastSavedProgressAmount", value);
                Save();
            }
        }

        /// <summary>
        /// Share of the current level covered by the saved snapshot, or 1 at max level; with
        /// thresholds 10, 25, index 1 and a snapshot of 16, it is (16 - 10) / 15 = 0.4.
        /// </summary>
        public float LastProgressSaved //value from 0-1
        {
            get
            {
                ProgressLevel nextLevel = GetNextLevel();

                if(nextLevel != null)
                {
                    int kissesRequiredForNextLevelFromPreviousLevel = GetKissesRequiredForNextLevelFromPreviousLevel();
                    int lastSavedKissesEarnedTowardsNextLevel = GetKissesEarnedTowardsNextLevel(true);

                    return (float)lastSavedKissesEarnedTowardsNextLevel / (float)kissesRequiredForNextLevelFromPreviousLevel;
                }

                return 1;
            }
        }

        /// <summary>
        /// Set once a level-up-available event has fired, so that event fires once per crossing;
        /// PerformLevelUp recomputes the flag and Reset clears it.
        /// </summary>
        private bool levelUpsAvailableChecked
        {
            get
            {
                return progressData.GetBool("levelUpsAvailableChecked");
            }
            set
            {
                progressData.Set("levelUpsAvailableChecked", value);
            }
        }

        private Sticky.Utils.Data.LocalDataManager localDataManager;
        private DataPacket progressData;
        private StatLogger statLogger;
        private ProgressLevel[] progressLevels;  

        public ProgressionService(StatLogger statLogger, Sticky.Utils.Data.LocalDataManager localDataManager, DataPacket progressData, ProgressLevel[] progressLevels)
        {
            this.statLogger = statLogger;
            this.localDataManager = localDataManager;
            this.progressData = progressData;
            this.progressLevels = progressLevels;
            statLogger.StatChangedEvent += OnStatChangedEvent;
        }

        public int GetTotalKissesEarned()
        {
            return (int)statLogger.GetTotalForStatsOfType("TotalKissesReceived");
        }

        /// <summary>
        /// Writing lastSavedProgressAmount last matters because its setter saves, persisting the
        /// new level and flag in the same write.
        /// </summary>
        public void Reset()
        {
            statLogger.ResetAllStatsOfType("TotalKissesReceived");
            level = 0;
            levelUpsAvailableChecked = false;
            lastSavedProgressAmount = 0;
        }

        public void SetLastSavedProgressAmount(int amount)
        {
            lastSavedProgressAmount = amount;
        }

        public void SetLastSavedProgressAmountToCurrentKissAmount()
        {
            lastSavedProgressAmount = (int)statLogger.GetTotalForStatsOfType("TotalKissesReceived");
        }

        public bool PerformLevelUp(out WeaveItem[] rewards)
        {
            // At max level nothing is granted: rewards is an empty array and the result is false.
            if(level >= progressLevels.Length)
            {
                rewards = new WeaveItem[0];
                return false;
            }

            rewards = progressLevels[level].RewardItems;

            // The snapshot moves to the threshold just completed, so saved progress in the next
            // level starts at zero; this write also saves.
            lastSavedProgressAmount = progressLevels[level].TotalKissesRequired;
            level++;

            // If more thresholds are already met, the flag stays set so no new available event
            // fires; otherwise it clears so the next crossing raises one.
            levelUpsAvailableChecked = NumLevelUpsAvailable > 0;

            Save();
            // The event gets the incremented zero-based index, which equals the new Level minus
            // one.
            LevelUpPerformedEvent(level, rewards);
            
            return true;
        }

        public ProgressLevel GetNextLevel()
        {
            if(level >= progressLevels.Length)
            {
                return null;
            }

            return progressLevels[level];
        }

        public int GetKissesEarnedTowardsNextLevel(bool useLastSavedProgressAmount = false)
        {
            if(level >= progressLevels.Length)
            {
                return -1;
            }

            int totalKissesRequiredForCurrentLevel = 0;

            if(level > 0)
            {
                //previous level completion amount is current level requirement
                totalKissesRequiredForCurrentLevel = progressLevels[level - 1].TotalKissesRequired;
            }

            int totalKisses = (useLastSavedProgressAmount) ? lastSavedProgressAmount : (int)statLogger.GetTotalForStatsOfType("TotalKissesReceived");
            // Kisses past the current level's start, never below 0; with thresholds 10, 25, index
            // 1 and 18 kisses, the method returns 8, and it returns -1 at max level.
            int currentLevelRelativeProgress = totalKisses - totalKissesRequiredForCurrentLevel;

            return Mathf.Max(currentLevelRelativeProgress, 0);
        }

        public int GetLastSavedRelativeProgressAmount()
        {
            int totalAmountRequired = GetTotalKissesRequiredForCurrentLevel();
            // This result is not floored at 0, so a snapshot below the current level's start gives
            // a negative value.
            return lastSavedProgressAmount - totalAmountRequired;
        }

        public int GetRemainingKissesRequiredForNextLevel()
        {
            if(level >= progressLevels.Length)
            {
                return -1;
            }

            int totalKisses = (int)statLogger.GetTotalForStatsOfType("TotalKissesReceived");
            // Clamped to 0 once the threshold is met; a threshold of 25 with 30 kisses gives 0.
            return (int)Mathf.Clamp(progressLevels[level].TotalKissesRequired - totalKisses, 0f, int.MaxValue);
        }

        public int GetTotalKissesRequiredForCurrentLevel()
        {
            if(level >= progressLevels.Length)
            {
                return -1;
            }

            if(level <= 0)
            {
                return 0;
            }

            return progressLevels[level-1].TotalKissesRequired;
        }

        public int GetTotalKissesRequiredForNextLevel()
        {
            if(level >= progressLevels.Length)
            {
                return -1;
            }

            return progressLevels[level].TotalKissesRequired;
        }

        public int GetKissesRequiredForNextLevelFromPreviousLevel()
        {
            if(level >= progressLevels.Length)
            {
                return -1;
            }

            int totalKissesRequiredForNextLevel = GetTotalKissesRequiredForNextLevel();

            // Size of the current level: thresholds 10, 25 give 10 at index 0 and 15 at index 1.
            // Ratios in this class divide by this size, so each threshold is expected to exceed
            // the one before.
            if(level > 0)
            {
                //previous level completion amount is current level requirement
                totalKissesRequiredForNextLevel -= progressLevels[level - 1].TotalKissesRequired;
            }

            return totalKissesRequiredForNextLevel;
        }

        public float GetProgressToNextLevel() //value from 0-1
        {
            int kissesRemaningForNextLevel = GetRemainingKissesRequiredForNextLevel();

            // Covers both a met threshold (0) and max level (-1), and each is reported as full.
            if(kissesRemaningForNextLevel <= 0)
            {
                return 1.0f;
            }

            int totalKissesRequiredForCurrentLevel = 0;

            if(level > 0)
            {
                //previous level completion amount is current level requirement
                totalKissesRequiredForCurrentLevel = progressLevels[level - 1].TotalKissesRequired;
            }
            int totalKissesRequiredForNextLevelFromCurrent = progressLevels[level].TotalKissesRequired - totalKissesRequiredForCurrentLevel;

            int kissesAcquiredTowardNextLevelProgressBar = totalKissesRequiredForNextLevelFromCurrent - kissesRemaningForNextLevel;

            // With thresholds 10, 25, index 1 and 19 kisses: 6 remain and the span is 15, so
            // progress is (15 - 6) / 15 = 0.6.
            float progress = (float)kissesAcquiredTowardNextLevelProgressBar / (float)totalKissesRequiredForNextLevelFromCurrent;

            return progress;
        }

        public int GetLevelRequiredForReward(string itemType)
        {
            for (int i = 0; i < progressLevels.Length; i++)
            {
                ProgressLevel progressLevel = progressLevels[i];
                WeaveItem[] totalRewards = progressLevel.RewardItems;

                foreach (var item in totalRewards)
                {
                    if(item.ItemType == itemType)
                    {
                        // Rewards at index i are granted on reaching displayed level i + 2, so an
                        // item in the first entry returns 2; the first match wins, and -1 means no
                        // level grants the item.
                        return i + 2;
                    }
                }
            }

            return -1;
        }

        public int GetTotalKissesRequiredForReward(string itemType)
        {
             for (int i = 0; i < progressLevels.Length; i++)
            {
                ProgressLevel progressLevel =progressLevels[i];
                WeaveItem[] totalRewards = progressLevel.RewardItems;

                foreach (var item in totalRewards)
                {
                    if(item.ItemType == itemType)
                    {
                        return progressLevel.TotalKissesRequired;
                    }
                }
            }

            return -1;
        }

        private void Save()
        {
            localDataManager.Save(progressData);
        }

        private int GetTotalKisses()
        {
            return (int)statLogger.GetTotalForStatsOfType("TotalKissesReceived");
        }

        private void OnStatChangedEvent(string id, string type, float oldAmount, float newAmount)
        {
            if(type == "TotalKissesReceived")
            {
                // Passes the event's old and new amounts truncated to int, along with progress
                // computed from the type total.
                ProgressUpdatedEvent((int)oldAmount, (int)newAmount, GetProgressToNextLevel());
            }

            // Raises the available event once per crossing: only while the flag is unset and below
            // max level, and the flag is saved before listeners run.
            if(!levelUpsAvailableChecked && level < progressLevels.Length)
            {
                if(type == "TotalKissesReceived" && NumLevelUpsAvailable > 0)
                {
                    levelUpsAvailableChecked = true;
                    Save();
                    // Passes the current index and the rewards of the level now reachable, before
                    // PerformLevelUp advances it.
                    LevelUpAvailableEvent(level, progressLevels[level].RewardItems);
                }
            }
        }
    }
}
