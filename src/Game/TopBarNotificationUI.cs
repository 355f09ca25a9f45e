/*
 * Drives the numbered badges on the outfit, tournament and achievement buttons. OnEnable computes
 * the outfit and achievement counts once and caches the services and the tournament badge root.
 * The tournament badge is recounted every frame in Update, so it depends on OnEnable having run.
 * When the tournament count changes to a nonzero value, the badge text is updated and a coroutine
 * scales the badge up to 1.5 and back, over two 0.25-second phases.
 */
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    public class TopBarNotificationUI : MonoBehaviour
    {
        /// <summary>
        /// Key of the local data packet consulted by Update. A tournament ID entry that lacks the
        /// current leaderboard ID counts as not yet viewed.
        /// </summary>
        public const string TOURNAMENT_VIEWED_DATA_ID = "TournamentLeaderboardsViewed";

        [SerializeField]
        private UIElement outfitNotificationElement = null;
        [SerializeField]
        private UIElement tournamentNotificationElement = null;
        [SerializeField]
        private UIElement achievementNotificationElement = null;

        private TournamentService tournamentService = null;
        private TournamentHelper tournamentHelper = null;
        /// <summary>
        /// Holds the last nonzero tournament count shown. It starts at -1, so the first nonzero
        /// count always differs from it and triggers the text update and the pop.
        /// </summary>
        private int previousTournamentRewardCount = -1;
        private GameObject tournamentNotificationRootGO = null;
        private ScoreService scoreService = null;
        private IRewardService rewardService = null;
        private IDataContainer tournamentViewedData = null;

        private UIElementTransformSetting outfitNotificationRoot { get { return outfitNotificationElement.Get<UIElementTransformSetting>("NotificationTransform"); } }
        private UIElementTextSetting outfitNotificationNumberText { get { return outfitNotificationElement.Get<UIElementTextSetting>("NotificationNumberText"); } }
        private UIElementTransformSetting tournamentNotificationRoot { get { return tournamentNotificationElement.Get<UIElementTransformSetting>("NotificationTransform"); } }
        private UIElementTextSetting tournamentNotificationNumberText { get { return tournamentNotificationElement.Get<UIElementTextSetting>("NotificationNumberText"); } }
        private UIElementTransformSetting achievementNotificationRoot { get { return achievementNotificationElement.Get<UIElementTransformSetting>("NotificationTransform"); } }
        private UIElementTextSetting achievementNotificationNumberText { get { return achievementNotificationElement.Get<UIElementTextSetting>("NotificationNumberText"); } }

        protected void OnEnable()
        {
            //outfit notifications
            InventoryService inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();
            EquipmentWornOnceService equipmentWornOnceService = GlobalServiceLocator.Instance.Get<EquipmentWornOnceService>();

            rewardService = GlobalServiceLocator.Instance.Get<IRewardService>();
            LocalDataManager localDataManager = GlobalServiceLocator.Instance.Get<LocalDataManager>();
            this.tournamentViewedData = localDataManager.GetDataPacket(TOURNAMENT_VIEWED_DATA_ID, true);

            List<InventoryItem> wardrobeItemsAccumulation = new List<InventoryItem>();
            // Owned items from the character and trail categories are pooled into one list for a
            // single outfit count.
            wardrobeItemsAccumulation = inventoryService.GetOwnedItemsInCategory(CategoryType.CHARACTER, 1);
            wardrobeItemsAccumulation.AddRange(inventoryService.GetOwnedItemsInCategory(CategoryType.TRAIL, 1));

            // The badge number is the pooled owned count minus the worn-once service's total; for
            // example, 5 owned and 3 worn gives 2. A zero or negative result hides the badge, but
            // the text is still set.
            int availableOutfitNotifications = wardrobeItemsAccumulation.Count - equipmentWornOnceService.GetTotalEquipmentWornOnce();

            outfitNotificationRoot.gameObject.SetActive(availableOutfitNotifications > 0);
            outfitNotificationNumberText.SetData(availableOutfitNotifications.ToString());

            //tournament notifications
            scoreService = GlobalServiceLocator.Instance.Get<ScoreService>();
            tournamentService = GlobalServiceLocator.Instance.Get<TournamentService>();
            tournamentHelper = GlobalServiceLocator.Instance.Get<TournamentHelper>();
            tournamentNotificationRootGO = tournamentNotificationRoot.gameObject;
            // The tournament badge starts hidden; from then on, Update decides its visibility each
            // frame.
            tournamentNotificationRootGO.SetActive(false);

            //achievement notifications
            AchievementCompletedSeenService achievementCompletedSeenService = GlobalServiceLocator.Instance.Get<AchievementCompletedSeenService>();

            List<string> unseenList = new List<string>(achievementCompletedSeenService.UnseenCompletedAchievements);
            // The achievement count starts at the number of unseen completed achievements.
            int customerNoticeNumber = unseenList.Count;

            List<RewardClaimData> achievementsCache =  rewardService.GetAllCachedAchievementRewards();
            List<string> foundIDs = new List<string>();

            // Each cached reward that is not fully claimed, and whose ID is not in the unseen
            // list, adds one. This way an achievement that is both unseen and unclaimed counts
            // once, and foundIDs stops repeated cache entries for one ID from counting twice.
            // Example: unseen IDs A and B plus unclaimed rewards for B, C and C give 2 + 1 = 3.
            foreach(RewardClaimData rewardClaimData in achievementsCache)
            {
                if (rewardClaimData.WasFullyClaimed == true || foundIDs.Contains(rewardClaimData.AchievementID))
                    continue;

                bool found = false;

                foreach(string seenID in unseenList)
                {
                    if(seenID == rewardClaimData.AchievementID)
                    {
                        found = true;
                        break;
                    }
                }

                if(!found)
                {
                    foundIDs.Add(rewardClaimData.AchievementID);
                    customerNoticeNumber++;
                }
            }

            // The badge is hidden at zero, but its text is set either way.
            achievementNotificationRoot.gameObject.SetActive(customerNoticeNumber > 0);
            achievementNotificationNumberText.SetData(customerNoticeNumber.ToString());
        }

        protected void Update()
        {
            //the tournament module doesn't acknowledge when "tournament rewards" are waiting,
            //only when we show the tournament views and it fetches the rewards from cache

            //we check here if a tournament is 'active' by checking if there are scores (if there aren't, we know it's waiting to show rewards)
            //and we're only concerned with displaying that the user received rewards, where we show the new tournament we can disregard
            //being able to check to see if those are 'received' 
            int tournamentNotificationNumber = rewardService.GetCachedTournamentRewards().Count;

            if (tournamentService.Tournaments != null)
            {
                foreach (Tournament tournament in tournamentService.ActiveOrAvailableTournaments)
                {
                    // A tournament adds one only if it has an available leaderboard, its local
                    // score for that leaderboard is -1, and TournamentHelper reports its slot
                    // unlocked.
                    if (tournament.AvailableLeaderboard != null 
                        && scoreService.GetLocalScore(tournament.AvailableLeaderboard.LeaderboardID) == -1
                        && tournamentHelper.CheckIsSlotUnlocked(tournament))
                    {
                        // The condition reduces to: no viewed entry for the tournament ID, or an
                        // entry without this leaderboard ID. Once the leaderboard is recorded
                        // there, it stops counting. Example: one cached reward plus one tournament
                        // passing every check shows 2.
                        if (!tournamentViewedData.ContainsKey(tournament.ID)
                            || (tournamentViewedData.ContainsKey(tournament.ID)
                            && !tournamentViewedData.GetDataContainer(tournament.ID).ContainsKey(tournament.AvailableLeaderboard.LeaderboardID)))
                        {
                            tournamentNotificationNumber++;
                        }
                    }
                }
            }

            // A zero count hides the badge but leaves previousTournamentRewardCount as it was. If
            // the count later returns to that same value, the badge reappears with its old text
            // and no pop.
            if (tournamentNotificationNumber == 0)
            {
                tournamentNotificationRootGO.SetActive(false);
            }
            else
            {
                tournamentNotificationRootGO.SetActive(true);

                //pop animation when new notification occurs
                if (previousTournamentRewardCount != tournamentNotificationNumber)
                {
                    tournamentNotificationNumberText.SetData(tournamentNotificationNumber.ToString());
                    StartCoroutine(ScaleNotification(tournamentNotificationRootGO));
                }

                previousTournamentRewardCount = tournamentNotificationNumber;
            }
        }

        /// <summary>
        /// Runs the two phases in sequence: grow from scale 1 to 1.5, then shrink from 1.5 back to
        /// 1.
        /// </summary>
        private IEnumerator ScaleNotification(GameObject go)
        {
            yield return ScaleNotificationRoot(go, false);
            yield return ScaleNotificationRoot(go, true);
        }

        /// <summary>
        /// Lerps the local scale while the 0.25-second Timer evaluates true, using timer.progress
        /// as the blend factor. The reverse flag swaps the start and end scales.
        /// </summary>
        private IEnumerator ScaleNotificationRoot(GameObject go, bool reverse)
        {
            Timer timer = new Timer(0.25f);

            Vector3 newScale = !reverse ? Vector3.one * 1.5f : Vector3.one;
            Vector3 oldScale = !reverse ? Vector3.one : Vector3.one * 1.5f;

            while (timer)
            {
                go.transform.localScale = Vector3.Lerp(oldScale, newScale, timer.progress);
                yield return null;
            }

            // Snaps to the exact end scale, since the last frame inside the loop may not reach
            // full progress.
            go.transform.localScale = newScale;
        }
    }
}
