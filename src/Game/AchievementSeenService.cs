/*
 * Keeps a persisted seen flag for each achievement ID and marks achievements completed locally as
 * unseen. Every change is saved at once through the local data manager, and a flag that was never
 * stored reads as seen.
 */
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game {
    public class AchievementSeenService : IService {

        private readonly AchievementService achievementService;
        private readonly LocalDataManager localDataManager;
        private readonly DataPacket achievementSeenData;

        public AchievementSeenService( AchievementService achievementService, LocalDataManager localDataManager, DataPacket achievementSeenData ) {
            this.achievementService = achievementService;
            this.localDataManager = localDataManager;
            this.achievementSeenData = achievementSeenData;
            
            // The subscription is made in the constructor, so completions are tracked from the
            // moment the service exists.
            this.achievementService.AchievementCompletedEvent += OnAchievementCompletedEvent;
            
            // If there are no achievements in the save data, we need to set them all as seen.
            if ( achievementSeenData.GetKeys().Length == 0 ) {
                var achievements = this.achievementService.GetAchievements();
                foreach ( var achievement in achievements ) {
                    // Each call saves the whole packet, so this seeding saves once per
                    // achievement.
                    SetHasSeen( achievement.AchievementID, true );
                }
            }
        }

        public bool HasSeen( string achievementId ) {
            // A missing key defaults to true, so an achievement with no recorded flag counts as
            // seen.
            return achievementSeenData.GetBool( achievementId, true );
        }

        public void SetHasSeen( string achievementId, bool seen ) {
            achievementSeenData.Set( achievementId, seen );
            Save();
        }

        private void OnAchievementCompletedEvent( Achievement achievement, bool retrievedFromServer ) {
            // Only completions not retrieved from the server are flagged unseen; achievements
            // restored from the server keep their current flag.
            if ( retrievedFromServer == false ) {
                SetHasSeen( achievement.AchievementID, false );
            }
        }

        private void Save() {
            localDataManager.Save(achievementSeenData);
        }

    }

}
