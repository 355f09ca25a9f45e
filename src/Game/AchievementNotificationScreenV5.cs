/*
 * Queues the achievements the player has not yet seen and plays them one after another through a
 * fixed set of notification cards. When done, it shows the main menu banner and hides itself.
 * Awake builds the queue once. Update holds the queue back while tournament slots are still
 * waiting to be unlocked, and starts the display coroutine a single time. Each achievement is
 * marked seen as its card begins showing.
 */
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
	public class AchievementNotificationScreenV5 : MonoBehaviour
	{
        /// <summary>
        /// This flag is static, so it must be set before this screen wakes. When true, finished
        /// achievements (Progress equal to Goal) are marked unseen and so are queued again.
        /// </summary>
        public static bool displayCompletedAchievements;
        [SerializeField]
        private AchievementNotificationElementV5[] achievementElements;

        private AchievementService achievementService;
	    private AchievementSeenService achievementSeenService;
	    private MainMenuPopupService mainMenuPopupServie;
	    private TournamentSlotUnlockService tournamentSlotUnlockedService;
        private bool isShowingAchievements;

        private List<Achievement> achievementsQueue = new List<Achievement>();

        protected void Awake ()
        {
            achievementService = GlobalServiceLocator.Instance.Get<AchievementService>();
            achievementSeenService = GlobalServiceLocator.Instance.Get<AchievementSeenService>();
            mainMenuPopupServie = GlobalServiceLocator.Instance.Get<MainMenuPopupService>();
            tournamentSlotUnlockedService = GlobalServiceLocator.Instance.Get<TournamentSlotUnlockService>();

            var achievements = achievementService.GetAchievements();
            if (displayCompletedAchievements)
            {
                foreach (var achievemnt in achievements)
                {
                    if (achievemnt.Progress == achievemnt.Goal)
                    {
                        achievementSeenService.SetHasSeen(achievemnt.AchievementID, false);
                    }
                }
            }

            foreach (var achievement in achievements)
            {
                if (!achievementSeenService.HasSeen(achievement.AchievementID))
                {
                    achievementsQueue.Add(achievement);
                }
            }
        }

	    protected void Update()
	    {
	        if (achievementsQueue.Count > 0)
	        {
                // isShowingAchievements is never cleared, so the coroutine starts only once.
                // Finished then deactivates the object, which stops Update.
                if (!tournamentSlotUnlockedService.HasTournamentSlotsToUnlock && !isShowingAchievements)
                {
                    StartCoroutine(DisplayNotifications());
                }
	        }
            else if (!tournamentSlotUnlockedService.HasTournamentSlotsToUnlock)
            {
                // With nothing queued, the screen closes as soon as no tournament slots are
                // pending.
                Finished();
            }
	    }

        private void Finished()
        {
            mainMenuPopupServie.DisplayBanner();
            gameObject.SetActive(false);
        }

        private IEnumerator DisplayNotifications()
        {
            isShowingAchievements = true;

            int index = 0;
            foreach (var achievemntInQue in achievementsQueue)
            {
                achievementElements[index].Initialize(achievemntInQue);
                // The slide-in coroutine runs on its own; the loop waits only for the slide-out
                // one before moving to the next card.
                StartCoroutine(achievementElements[index].AnimateIntoFirstSlot());
                achievementSeenService.SetHasSeen(achievemntInQue.AchievementID, true);
                yield return StartCoroutine(achievementElements[index].AnimateOutOfFirstSlot());
                // Cards are reused round-robin: with three elements, the indices go 0, 1, 2, 0.
                index = GetNextIndex(index, achievementElements.Length);
            }

            Finished();
        }

	    private int GetNextIndex(int index, int arrayLength)
	    {
            index++;
            if (index == arrayLength)
	        {
	            index = 0;
	        }
	        return index;
	    }

	}
}
