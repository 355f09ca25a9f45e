/*
 * Tracks which locally completed achievements the player has not yet viewed, as a string array
 * under the "unseen" key of a save packet. A completion event appends an ID unless it came from
 * the server or is already listed, and each change is written straight back through
 * LocalDataManager. After rewards are retrieved, IDs with no cached unclaimed reward are dropped.
 * SetAchievementsSeen clears the whole list. The factory builds the service around the
 * "achievementsSeen" packet.
 */
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using IServiceFactory = Sticky.Utils.Services.Internal.IServiceFactory;

namespace Game
{
    public class AchievementCompletedSeenService : IService
    {
        private RewardService rewardService;
        private LocalDataManager localDataManager;
        private DataPacket saveData;
        
        public AchievementCompletedSeenService(AchievementService achievementService, RewardService rewardService
            , DataPacket saveData, LocalDataManager localDataManager)
        {
            achievementService.AchievementCompletedEvent += OnAchievementCompletedEvent;
            rewardService.RewardsRetrievedEvent += OnRewardsRetrievedEvent;
            this.rewardService = rewardService;
            this.localDataManager = localDataManager;
            this.saveData = saveData;
        }

        /// <summary>
        /// Both properties read the stored array on every access, so they reflect each change at
        /// once with no separate cache to keep in step.
        /// </summary>
        public int NumUnseenAchievements => saveData.GetStringArray("unseen").Length;
        public IEnumerable<string> UnseenCompletedAchievements => saveData.GetStringArray("unseen");

        public void SetAchievementsSeen()
        {
            // Clears the list and saves at once, so the cleared state survives a restart.
            saveData.RemoveKey("unseen");
            localDataManager.Save(saveData);
        }

        private void OnAchievementCompletedEvent(Achievement achievement, bool retrievedFromServer)
        {
            // Completions retrieved from the server are treated as not new and are never marked
            // unseen.
            if (retrievedFromServer || UnseenCompletedAchievements.Contains(achievement.AchievementID))
            {
                return;
            }

            List<string> achievementsSeen = new List<string>(saveData.GetStringArray("unseen"));

            if (!achievementsSeen.Contains(achievement.AchievementID))
            {
                achievementsSeen.Add(achievement.AchievementID);

                saveData.Set("unseen", achievementsSeen.ToArray());
                localDataManager.Save(saveData);
            }
        }

        private void OnRewardsRetrievedEvent(bool success, Sticky.Utils.ErrorHandling.RequestError error, RewardClaimData[] reward)
        {
            List<string> achievementsSeen = new List<string>(saveData.GetStringArray("unseen"));

            // Walks backwards so RemoveAt does not shift entries still to be checked; for [a, b,
            // c] with no reward for b, i = 2 keeps c, i = 1 removes b, i = 0 keeps a.
            for (var i = achievementsSeen.Count - 1; i >= 0; i--)
            {
                RewardClaimData rewardClaimData = rewardService.GetCachedUnclaimedAchievementRewards(achievementsSeen[i]);
                if (rewardClaimData == null)
                {
                    achievementsSeen.RemoveAt(i);
                }
            }

            // Writes and saves on every retrieval, whatever the success flag, even when nothing
            // was removed.
            saveData.Set("unseen", achievementsSeen.ToArray());
            localDataManager.Save(saveData);
        }
    }

    public class AchievementCompletedSeenServiceFactory : IServiceFactory<AchievementCompletedSeenService>
    {
        public AchievementCompletedSeenService Construct(IServiceLocator serviceLocator)
        {
            // The packet passed in is the one later handed back to Save, so edits and saves target
            // the same "achievementsSeen" data.
            return new AchievementCompletedSeenService(serviceLocator.Get<AchievementService>()
                , serviceLocator.Get<RewardService>()
                , serviceLocator.Get<LocalDataManager>().GetDataPacket("achievementsSeen")
                , serviceLocator.Get<LocalDataManager>());
        }
    }
}
