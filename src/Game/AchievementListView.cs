/*
 * Builds the scrollable achievement list and wires its rows into a toggle group, so that one row
 * drives the detail panel. OnEnable draws the list at once from the achievement service's current
 * data, then asks the service for fresh data and redraws on success. Each redraw destroys the
 * previous rows and makes three passes over the achievements. Ordinary ones are appended in order,
 * cross-app ones rewarded in this app go under one header, and cross-app ones performed in this
 * app go under another.
 */
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class AchievementListView : MonoBehaviour
    {
        [SerializeField]
        private RectTransform achievementBarParent;
        [SerializeField]
        private GameObject achievementBarPrefab;
        [SerializeField]
        private GameObject crossAppAchievementBarPrefab;
        [SerializeField]
        private GameObject crossAppAchievementHeaderGO;
        [SerializeField]
        private GameObject performedInThisGameGO;
        [SerializeField]
        private GameObject rewardInThisGameGO;
        [SerializeField]
        private ToggleGroup toggleGroup;

        /// <summary>
        /// Every row created by the last redraw, kept so that the next redraw can destroy them.
        /// </summary>
        private List<GameAchievementItemView> achievementBars = new List<GameAchievementItemView>();
        private AchievementService achievementService;
        /// <summary>
        /// Set in OnDestroy so that a late server reply does not rebuild rows on a destroyed view.
        /// </summary>
        private bool hasBeenDestroyed;

        private void OnEnable()
        {
            achievementService = GlobalServiceLocator.Instance.Get<AchievementService>();

            // Drawn before the request so the list is visible while the fetch is in flight. A
            // failed fetch leaves this first version in place.
            GenerateAchievements();

            RetrieveAchievementsHandler callback = delegate(bool success, Sticky.Utils.ErrorHandling.RequestError error, AchievementServerData[] progress)
            {
                if (hasBeenDestroyed)
                {
                    return;
                }

                if (success)
                {
                    GenerateAchievements();
                }
            };

            achievementService.RetrieveAchievements(callback);
        }

        protected void OnDestroy()
        {
            hasBeenDestroyed = true;
        }

        private void GenerateAchievements()
        {
            // Stays false until a row has been toggled on. Only the first ordinary achievement is
            // selected, so the detail panel has something to show.
            bool first = false;

            foreach (GameAchievementItemView achievementBar in achievementBars)
            {
                Destroy(achievementBar.gameObject);
            }
            achievementBars.Clear();

            WeaveConfigurationData weaveConfig = GlobalServiceLocator.Instance.Get<WeaveConfigurationData>();
            string currentAppID = weaveConfig.WeaveAppID;
            List<Achievement> achievements = achievementService.GetAchievements();
            foreach (Achievement achievement in achievements)
            {
                // Cross-app achievements are skipped here and handled by the two passes below.
                if (achievement.IsCrossAppAchievement) continue;
                GameObject achievementBarGO = Instantiate(achievementBarPrefab);
                achievementBarGO.transform.SetParent(achievementBarParent, false);
                GameAchievementItemView achievementBar = achievementBarGO.GetComponent<GameAchievementItemView>();
                achievementBars.Add(achievementBar);
                achievementBar.Initialize(achievement, currentAppID);
                achievementBar.SetToggleGroup(toggleGroup);

                if (!first)
                {
                    achievementBar.Toggle();
                    first = true;
                }

            }

            int crossAppRewardCount = 0;
            foreach (Achievement achievement in achievements)
            {
                // Matches on the reward's app ID. An achievement whose own AppID and reward AppID
                // both equal the current app gets a row in this pass and another in the next.
                if (!achievement.IsCrossAppAchievement || achievement.Reward.AppID != currentAppID) continue;
                crossAppRewardCount++;
                GameObject achievementBarGO = Instantiate(crossAppAchievementBarPrefab);
                achievementBarGO.transform.SetParent(achievementBarParent);
                achievementBarGO.transform.Reset(false);
                // Every row goes to the slot straight after the header and pushes earlier rows
                // down, so they end up in reverse order. With rows A then B, the result is header,
                // B, A.
                achievementBarGO.transform.SetSiblingIndex(rewardInThisGameGO.transform.GetSiblingIndex() + 1);
                GameAchievementItemView achievementBar = achievementBarGO.GetComponent<GameAchievementItemView>();
                achievementBars.Add(achievementBar);
                achievementBar.Initialize(achievement, currentAppID);
                achievementBar.SetToggleGroup(toggleGroup);
            }

            int completedMyAchievementsCount = 0;
            foreach (Achievement achievement in achievements)
            {
                if (!achievement.IsCrossAppAchievement || achievement.AppID != currentAppID) continue;
                completedMyAchievementsCount++;
                GameObject achievementBarGO = Instantiate(crossAppAchievementBarPrefab);
                achievementBarGO.transform.SetParent(achievementBarParent);
                achievementBarGO.transform.Reset(false);
                // Uses the same reverse-order insertion under the performed-in-this-game header.
                // These rows are not added to the toggle group, so they cannot be selected.
                achievementBarGO.transform.SetSiblingIndex(performedInThisGameGO.transform.GetSiblingIndex() + 1);
                GameAchievementItemView achievementBar = achievementBarGO.GetComponent<GameAchievementItemView>();
                achievementBars.Add(achievementBar);
                achievementBar.Initialize(achievement, currentAppID);
            }
        }
    }
}
