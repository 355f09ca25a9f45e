/*
 * Level page that fills itself once in Awake. After fetching its services it initializes the book
 * kiss UI and writes each configured stat. It then spawns one boost item view per boost-bar entry
 * and shows the next level's first reward, or hides the reward area when there is none. Nothing
 * refreshes later, so the values reflect the moment the page is created.
 */
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class LevelPageUIV4 : MonoBehaviour
    {
        /// <summary>
        /// One stat row configured in the inspector. It reads either a single tracked stat or the
        /// total over all stats of a track type.
        /// </summary>
        [System.Serializable]
        private class StatView
        {
            [SerializeField, ConstantTag(typeof(string), typeof(ItemType))]
            private string itemType;

            [SerializeField]
            private bool useTotalTypeScore;

            [SerializeField, ConstantTag(typeof(string), typeof(TrackIdConstants))]
            private string trackId;

            [SerializeField, ConstantTag(typeof(string), typeof(TrackTypeConstants))]
            private string trackType;

            [SerializeField]
            private UIElement statNameElement;

            [SerializeField]
            private UIElement statNumberElement;

            private UIElementTextSetting statNameText => statNameElement.Get<UIElementTextSetting>();
            private UIElementTextSetting statNumberText => statNumberElement.Get<UIElementTextSetting>();

            public void Initialize(StatLogger statLogger, ItemLibrary itemLibrary)
            {
                // Total mode reads only trackType and, when a name element is set, shows
                // itemType's sprite at 0.75 scale. Single mode reads trackId and trackType and
                // leaves the name untouched.
                if (useTotalTypeScore)
                {
                    if (statNameElement != null)
                    {
                        statNameText.SetImageVariable("icon", itemLibrary.GetSprite(itemType), ImageType.RawSprite, 0.75f);
                    }
                    // The int cast truncates the float before formatting, e.g. 1234.9 becomes
                    // "1,234".
                    statNumberText.SetData(((int)statLogger.GetTotalForStatsOfType(trackType)).ToString("N0"));
                }
                else
                {
                    statNumberText.SetData(((int)statLogger.GetStat(trackId, trackType)).ToString("N0"));
                }
            }
        }

        [SerializeField]
        private List<StatView> statViewList;

        [SerializeField]
        private GameObject boostPrefab;

        [SerializeField]
        private RectTransform boostListView;

        [SerializeField]
        private BookLevelKissUI bookLevelKissUI;

        [SerializeField]
        private GameObject rewardRoot;

        [SerializeField]
        private Image nextLevelRewardIcon;

        [SerializeField]
        private UIElement nameNextLevelRewardElement;

        private StatLogger statLogger;
        private BoostService boostService;
        private ItemLibrary itemLibrary;
        private ProgressionService progressionService;

        private UIElementTextSetting nameNextLevelRewardText => nameNextLevelRewardElement.Get<UIElementTextSetting>();

        protected void Awake()
        {
            boostService = GlobalServiceLocator.Instance.Get<BoostService>();
            statLogger = GlobalServiceLocator.Instance.Get<StatLogger>();
            itemLibrary = GlobalServiceLocator.Instance.Get<ItemLibrary>();
            progressionService = GlobalServiceLocator.Instance.Get<ProgressionService>();

            bookLevelKissUI.Initialize();

            SetStats();
            SetBoosts();
            SetNextReward();
        }

        private void SetBoosts()
        {
            IEnumerable<BoostItemData> enumerable = boostService.GetBoostBarBoostItemDataIEnumerable();

            foreach (BoostItemData boostItemData in enumerable)
            {
                // Each instance goes under boostListView. The prefab needs a BoostItemViewUIV4
                // component, or GetComponent returns null and the Initialize call throws.
                GameObject gameObject = Instantiate(boostPrefab, boostListView);
                gameObject.transform.Reset();
                gameObject.GetComponent<BoostItemViewUIV4>().Initialize(boostItemData);
            }
        }

        private void SetStats()
        {
            for (int i = 0; i < statViewList.Count; i++)
            {
                statViewList[i].Initialize(statLogger, itemLibrary);
            }
        }

        private void SetNextReward()
        {
            // A null next level or an empty reward list hides the reward area and returns early.
            if (progressionService.GetNextLevel() == null || progressionService.GetNextLevel().RewardItems.Length == 0)
            {
                rewardRoot.SetActive(false);
                return;
            }

            WeaveItem[] rewards = progressionService.GetNextLevel().RewardItems;
            // Only the first reward item is shown, by its sprite and name; any further items are
            // ignored.
            ItemConfig playerIcon = itemLibrary.GetItemConfigByItemType(rewards[0].ItemType);
            nextLevelRewardIcon.sprite = playerIcon.ItemSprite;
            nameNextLevelRewardText.SetData(playerIcon.Name);
        }
    }
}
