/*
 * Lets one menu prefab act as either a pause menu or a settings menu, chosen once in Awake from
 * whether the GameService reports a running game. Awake first hides the navigation buttons. The
 * chosen mode then turns on its own buttons, sets the blurred backdrop and loads the localized
 * title.
 */
using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    public class SettingsToPauseUIConverter : MonoBehaviour
    {
        #pragma warning disable
        [SerializeField]
        private UIElement titleText;

        [SerializeField]
        private GameObject backButton;

        [SerializeField]
        private GameObject homeButton;

        [SerializeField]
        private GameObject continueButton;

        [SerializeField]
        private GameObject replayButton;

        [SerializeField]
        private GameObject blurredBackground;
        #pragma warning restore

        private UIElementTextSetting titleTextSettings { get { return titleText.Get<UIElementTextSetting>(); } }

        protected void Awake()
        {
            // Hiding all four buttons first means each mode only has to enable its own set. The
            // back button stays hidden in pause mode, and home, continue and replay stay hidden in
            // settings mode.
            backButton.SetActive(false);
            homeButton.SetActive(false);
            continueButton.SetActive(false);

            replayButton.SetActive(false);

            GameService gameService = GlobalServiceLocator.Instance.Get<GameService>();
            if (gameService.IsRunning)
            {
                ActivatePauseMenuMode();
            }
            else
            {
                ActivateSettingsMenuMode();
            }
        }

        private void ActivatePauseMenuMode()
        {
            homeButton.SetActive(true);
            continueButton.SetActive(true);

            replayButton.SetActive(true);

            // The blurred background is not reset in Awake, so each mode sets it explicitly: off
            // for pause, on for settings.
            blurredBackground.SetActive(false);

            titleTextSettings.SetData(new LocalizedStringItem("game", "pause_title", StringItem.Effect.NoEffect));
        }

        private void ActivateSettingsMenuMode()
        {
            backButton.SetActive(true);
            blurredBackground.SetActive(true);

            titleTextSettings.SetData(new LocalizedStringItem("game", "settings_title", StringItem.Effect.NoEffect));
        }
    }
}
