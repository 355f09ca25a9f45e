using Sticky.Utils;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// One achievement's bar in the achievement list: its title, image and progress; its toggle
    /// selects it for the detail panel.
    /// </summary>
    public class GameAchievementItemView : MonoBehaviour
    {
        [SerializeField]
        private UIElement titleElement;
        [SerializeField]
        private UIElement progressElement;
        [SerializeField]
        private Image image;
        [SerializeField]
        private GameObject completedGO;

        public Achievement Achievement { get; private set; }

        private StickyToggle toggle { get { return GetComponent<StickyToggle>(); } }

        /// <summary>
        /// The current app ID is the game's; the bar shows the same for achievements of any app.
        /// </summary>
        public void Initialize(Achievement achievement, string currentAppID)
        {
            Achievement = achievement;

            titleElement.Get<UIElementTextSetting>().SetData(achievement.Title);
            progressElement.Get<UIElementTextSetting>().SetData(Mathf.Min(achievement.Progress, achievement.Goal) + "/" + achievement.Goal);
            image.sprite = achievement.Image;
            completedGO.SetActive(achievement.HasBeenCompleted);
            // The bar's claim row, where the bar has one.
            AchievementScreenContentItemV5 contentItem = GetComponent<AchievementScreenContentItemV5>();
            if (contentItem != null)
            {
                contentItem.Initialize(achievement);
            }
        }

        public void SetToggleGroup(ToggleGroup toggleGroup)
        {
            toggle.group = toggleGroup;
        }

        public void Toggle()
        {
            toggle.isOn = true;
        }
    }
}
