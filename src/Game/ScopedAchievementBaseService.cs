/*
 * Base for services that tie one achievement to a scope. The achievement is looked up by ID once,
 * at construction. Start resets its progress unless it is already completed. Stop marks it dirty
 * if completed and resets it otherwise, so partial progress does not carry from one scope run into
 * the next.
 */
using UnityEngine;
using Sticky.Utils.Flow;
using Sticky.Utils.Injection;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Weave;

namespace Game
{
    public abstract class ScopedAchievementBaseService : BasicScopedService
    {
        private AchievementService achievementService;
        public Achievement scopedAchievement;

        public ScopedAchievementBaseService(AchievementService achievementService, string achievementId)
        {
            this.achievementService = achievementService;
            scopedAchievement = this.achievementService.GetAchievement(achievementId);
        }

        public override void Start()
        {
            base.Start();

            if (scopedAchievement != null && !scopedAchievement.HasBeenCompleted)
            {
                scopedAchievement.Reset();
            }
        }

        public override void Stop()
        {
            base.Stop();

            if (scopedAchievement != null)
            {
                if (scopedAchievement.HasBeenCompleted)
                {
                    scopedAchievement.SetDirty();
                }
                else
                {
                    scopedAchievement.Reset();
                }
            }
        }
    }
}
