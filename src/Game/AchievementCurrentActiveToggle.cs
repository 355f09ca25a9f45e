/*
 * Fills a detail panel for whichever achievement toggle is active in a toggle group, and rechecks
 * the group every frame. Update picks up a newly active toggle and takes the
 * GameAchievementItemView on it. It then redraws the title, description, images, first reward item
 * and progress from that view's Achievement. Awake must run first, because it fetches the
 * ItemLibrary that the reward sprite lookup uses. Until some toggle has been active, the panel is
 * left untouched.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using Sticky.Utils.Tweening;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class AchievementCurrentActiveToggle : MonoBehaviour
    {
        [SerializeField]
        private ToggleGroup toggleGroup;
        [SerializeField]
        private UIElement achievementTitle;

        [SerializeField]
        private UIElement achievementDescription;

        [SerializeField]
        private Image achievementImage;

        [SerializeField]
        private Image achievementImageFaded;

        [SerializeField]
        private Image rewardImage;

        [SerializeField]
        private GameObject progressRoot;

        [SerializeField]
        private RectTransform progressBarTransform;

        [SerializeField]
        private UIElement progressBarElement;

        [SerializeField]
        private UIElement rewardQuantityElement;

        [SerializeField]
        private GameObject completedText;
        [SerializeField]
        private GameObject rewardedText;
        [SerializeField]
        private GameObject rewardText;

        private GameAchievementItemView achievementItemView;
        private ItemLibrary itemLibrary;

        /// <summary>
        /// Each of these text properties looks up its UIElementTextSetting on every access instead
        /// of caching it.
        /// </summary>
        private UIElementTextSetting achievementText
        {
            get { return achievementTitle.Get<UIElementTextSetting>(); }
        }

        private UIElementTextSetting achievementDescriptionText
        {
            get { return achievementDescription.Get<UIElementTextSetting>(); }
        }

        private UIElementTextSetting progressBarText
        {
            get { return progressBarElement.Get<UIElementTextSetting>(); }
        }

        private UIElementTextSetting rewardQuantityText
        {
            get { return rewardQuantityElement.Get<UIElementTextSetting>(); }
        }

        private Achievement achievement
        {
            get { return achievementItemView.Achievement; }
        }

        /// <summary>
        /// The toggle whose view is currently shown. It is compared by reference, so the view is
        /// only re-fetched when the active toggle changes.
        /// </summary>
        private StickyToggle selected;

        protected void Awake()
        {
            itemLibrary = GlobalServiceLocator.Instance.Get<ItemLibrary>();
            // Runs the same selection and redraw once at wake-up, so the panel is filled before
            // the first frame's Update.
            Update();
        }

        protected void Update()
        {
            // If no toggle is active, the loop does nothing and the previously selected view stays
            // on screen.
            foreach (StickyToggle toggle in toggleGroup.ActiveToggles())
            {
                if (toggle != selected)
                {
                    achievementItemView = toggle.GetComponent<GameAchievementItemView>();
                    selected = toggle;
                }
            }

            // Redraws every frame, so progress changes on the shown achievement appear without
            // reselecting it.
            UpdateAchievementCurrentBar();
        }

        private void UpdateAchievementCurrentBar()
        {
            // The view stays null until an active toggle has been found, so nothing is drawn
            // before then.
            if (achievementItemView == null)
            {
                return;
            }
            
            achievementText.SetData(achievement.Title);
            achievementDescriptionText.SetData(achievement.Description);
            achievementImage.sprite = achievement.Image;
            achievementImageFaded.sprite = achievement.Image;
            // Only the first reward item is shown, for both the sprite and the quantity.
            rewardImage.sprite = itemLibrary.GetSprite(achievement.Reward.Items[0].ItemType);
            rewardQuantityText.SetData(achievement.Reward.Items[0].Quantity.ToString());
            UpdateCompletedText();
            UpdateRewardText();
            UpdateAchievementImage();
        }

        private void UpdateCompletedText()
        {
            // Completed achievements show the full image and the completion text; others show the
            // faded image and a progress bar.
            if (achievement.HasBeenCompleted)
            {
                completedText.SetActive(true);
                progressRoot.SetActive(false);
                achievementImageFaded.gameObject.SetActive(false);
                achievementImage.gameObject.SetActive(true);
            }
            else
            {
                completedText.SetActive(false);
                progressRoot.SetActive(true);
                progressBarText.SetData(string.Format("{0}/{1}", achievement.Progress, achievement.Goal));
                // The cast to float before dividing keeps the ratio fractional. For example,
                // Progress 3 and Goal 10 give text "3/10" and a bar scaled to 0.3 wide.
                var progress = (float) achievement.Progress / achievement.Goal;
                progressBarTransform.localScale = new Vector3(progress, progressBarTransform.localScale.y, progressBarTransform.localScale.z);
                achievementImageFaded.gameObject.SetActive(true);
                achievementImage.gameObject.SetActive(false);
            }
        }

        private void UpdateRewardText()
        {
            rewardText.SetActive(true);
            rewardedText.SetActive(false);
        }

        /// <summary>
        /// Repeats the full-image visibility from HasBeenCompleted; because it is called last, its
        /// choice is the one that stands.
        /// </summary>
        private void UpdateAchievementImage()
        {
            if (achievement.HasBeenCompleted)
            {
                achievementImage.gameObject.SetActive(true);
            }
            else
            {
                achievementImage.gameObject.SetActive(false);
            }
        }
    }
}
