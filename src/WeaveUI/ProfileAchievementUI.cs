/*
 * Shows the achievements on a profile, which needs two separate requests, rewards and
 * achievements, to both succeed before entries are built. Enable starts whichever request has not
 * yet succeeded, and builds entries at once if both already have. Disable hides the status
 * elements and destroys the built entries. The two callbacks mirror each other: each clears its
 * in-flight flag, drops results while disabled, and builds entries only once the other side has
 * also succeeded. A failure on either side shows the error element.
 */
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using System.Collections.Generic;
using UnityEngine;

namespace WeaveUI {
    /// <summary>
    /// This class is the view that shows the achievements in a player's profile
    /// </summary>
    public class ProfileAchievementUI : MonoBehaviour {
        [SerializeField] private GameObject achievementEntryPrefab = null;
        [SerializeField] private Transform contentRoot = null;
        [SerializeField] private GameObject loadingElement = null;
        [SerializeField] private GameObject errorElement = null;
        [SerializeField] private GameObject noAchievementsElement = null;

        /// <summary>
        /// The success flags survive Disable, so reopening the tab reuses earlier results instead
        /// of requesting again. The isRetrieving flags mark requests still in flight.
        /// </summary>
        private bool achievementsSuccessfullyRetrieved = false;
        private bool isRetrievingAchievements = false;
        private bool rewardsSuccessfullyRetrieved = false;
        private bool isRetrievingRewards = false;
        private AchievementService achievementService;
        private IRewardService rewardService;

        private List<GameObject> achievements = new List<GameObject>();

        protected void Awake() {
            achievementService = GlobalServiceLocator.Instance.Get<AchievementService>();
            rewardService = GlobalServiceLocator.Instance.Get<IRewardService>();
        }

        public void Enable() {
            enabled = true;
            // Both loads succeeded before, so entries are rebuilt from cached achievements without
            // new requests.
            if (achievementsSuccessfullyRetrieved && rewardsSuccessfullyRetrieved)
                GenerateEntries(achievementService.GetCrossAppAchievements());

            if (!rewardsSuccessfullyRetrieved)
                LoadRewards();

            if (!achievementsSuccessfullyRetrieved)
                LoadAchievements();
        }

        public void Disable() {
            enabled = false;
            loadingElement.SetActive(false);
            errorElement.SetActive(false);
            noAchievementsElement.SetActive(false);
            Clear();
        }

        private void LoadRewards() {
            isRetrievingRewards = true;

            loadingElement.SetActive(true);
            errorElement.SetActive(false);
            noAchievementsElement.SetActive(false);
            rewardService.RetrieveAvailableRewards(OnRetrieveRewardsCallback);
        }

        private void OnRetrieveRewardsCallback(bool success, RequestError error, RewardClaimData[] reward) {
            isRetrievingRewards = false;
            // A result that arrives after Disable is dropped before the success flag is set, so
            // the next Enable asks for rewards again.
            if (!enabled) {
                return;
            }
            if (success) {
                rewardsSuccessfullyRetrieved = true;
                // Achievements are neither loading nor loaded, so this keeps the rewards success
                // and returns without touching the status elements.
                if (!isRetrievingAchievements && !achievementsSuccessfullyRetrieved)
                    return;

                // Loading stays visible while the achievements request is still in flight, and
                // that callback hides it.
                if (!isRetrievingAchievements) {
                    loadingElement.SetActive(false);
                    errorElement.SetActive(false);
                }

                // True only if achievements had already succeeded. If they are still loading,
                // their callback builds the entries instead.
                if (achievementsSuccessfullyRetrieved && rewardsSuccessfullyRetrieved)
                    GenerateEntries(achievementService.GetCrossAppAchievements());
            } else {
                loadingElement.SetActive(false);
                errorElement.SetActive(true);
                noAchievementsElement.SetActive(false);
            }
        }

        private void LoadAchievements() {
            isRetrievingAchievements = true;

            loadingElement.SetActive(true);
            errorElement.SetActive(false);
            noAchievementsElement.SetActive(false);
            achievementService.RetrieveAchievements(OnRetrieveAchievementsCallback);
        }

        /// <summary>
        /// Same as the rewards callback with the roles swapped. The progress argument is not used,
        /// and entries come from GetCrossAppAchievements.
        /// </summary>
        private void OnRetrieveAchievementsCallback(bool success, RequestError error, AchievementServerData[] progress = null) {
            isRetrievingAchievements = false;
            if (!enabled) {
                return;
            }
            if (success) {
                achievementsSuccessfullyRetrieved = true;
                if (!isRetrievingRewards && !rewardsSuccessfullyRetrieved)
                    return;

                if (!isRetrievingRewards) {
                    loadingElement.SetActive(false);
                    errorElement.SetActive(false);
                }

                if (achievementsSuccessfullyRetrieved && rewardsSuccessfullyRetrieved)
                    GenerateEntries(achievementService.GetCrossAppAchievements());
            } else {
                loadingElement.SetActive(false);
                errorElement.SetActive(true);
                noAchievementsElement.SetActive(false);
            }
        }

        /// <summary>
        /// An empty list shows the no-achievements element. Otherwise each entry is flagged as
        /// having a reward when cached unclaimed reward data for its ID is non-null.
        /// </summary>
        private void GenerateEntries(List<Achievement> achievements) {
            if (achievements.Count == 0)
                noAchievementsElement.SetActive(true);
            else {
                noAchievementsElement.SetActive(false);
                foreach (Achievement achievement in achievements) {
                    GameObject entry = Instantiate(achievementEntryPrefab, contentRoot);
                    ProfileAchievementEntry component = entry.GetComponent<ProfileAchievementEntry>();
                    this.achievements.Add(entry);
                    var rewardData = rewardService.GetCachedUnclaimedAchievementRewards(achievement.AchievementID);
                    component.Initialize(achievement, rewardData != null);
                }
            }
        }

        private void Clear() {
            // Destroys every tracked entry, then empties the list so the next build starts from
            // nothing.
            for (int i = achievements.Count - 1; i >= 0; i--)
                Destroy(achievements[i]);
            achievements.Clear();
        }
    }
}
