/*
 * Cycles the audio setting through three modes on each tap of the sound icon, and keeps the icon
 * sprite and localized label in step with the stored setting. Awake fetches the services, draws
 * the current state and attaches the click handler. Each click writes the next mode, raises the
 * matching music or SFX toggle events, then redraws.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Settings;
using UnityEngine;
using Sticky.Utils.Localization;

namespace Game
{
    public class SoundToggle : MonoBehaviour
    {
        [SerializeField]
        private UIElement soundIcon = null;

        [SerializeField]
        private UIElement soundText = null;

        [SerializeField]
        private Sprite SoundOn = null;

        [SerializeField]
        private Sprite SoundOff = null;

        [SerializeField]
        private Sprite SoundSFX = null;

        private GlobalEvents globalEventService = null;
        private AudioSettingsService audioSettingsService = null;

        private UIElementSpriteSetting soundIconSettings { get { return soundIcon.Get<UIElementSpriteSetting>(); } }
        private UIElementTextSetting soundTextSettings { get { return soundText.Get<UIElementTextSetting>(); } }

        protected void Awake()
        {
            globalEventService = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            audioSettingsService = GlobalServiceLocator.Instance.Get<AudioSettingsService>();

            // Draws the stored mode at once, so the icon and label are correct before any click.
            UpdateVisualsToCurrentAudioSettings();

            soundIcon.Get<StickyButton>().onClick.AddListener(OnSoundToggleClickedEvent);
        }

        private void UpdateVisualsToCurrentAudioSettings()
        {
            // Each of the three modes maps to one sprite and one localized label. Any other value
            // leaves the visuals unchanged.
            switch (audioSettingsService.CurrentSetting)
            {
                case AudioSettingsService.AudioMode.OFF:
                    soundIconSettings.ApplyData(SoundOff);
                    soundTextSettings.SetData(new LocalizedStringItem("game", "no_sounds", StringItem.Effect.NoEffect));
                    break;
                case AudioSettingsService.AudioMode.ON:
                    soundIconSettings.ApplyData(SoundOn);
                    soundTextSettings.SetData(new LocalizedStringItem("game", "music_and_sound", StringItem.Effect.NoEffect));
                    break;
                case AudioSettingsService.AudioMode.SFX_ONLY:
                    soundIconSettings.ApplyData(SoundSFX);
                    soundTextSettings.SetData(new LocalizedStringItem("game", "sound", StringItem.Effect.NoEffect));
                    break;
            }
        }

        private void OnSoundToggleClickedEvent()
        {
            // The cycle runs OFF to ON to SFX_ONLY and back to OFF. Only the channels that change
            // get an event: OFF to ON enables both music and SFX, ON to SFX_ONLY disables music
            // only, and SFX_ONLY to OFF disables SFX only.
            switch (audioSettingsService.CurrentSetting)
            {
                case AudioSettingsService.AudioMode.OFF:
                    audioSettingsService.CurrentSetting = AudioSettingsService.AudioMode.ON;
                    globalEventService.Invoke(new MusicToggleEvent(true));
                    globalEventService.Invoke(new SFXToggleEvent(true));
                    break;

                case AudioSettingsService.AudioMode.ON:
                    audioSettingsService.CurrentSetting = AudioSettingsService.AudioMode.SFX_ONLY;
                    globalEventService.Invoke(new MusicToggleEvent(false));
                    break;

                case AudioSettingsService.AudioMode.SFX_ONLY:
                    audioSettingsService.CurrentSetting = AudioSettingsService.AudioMode.OFF;
                    globalEventService.Invoke(new SFXToggleEvent(false));
                    break;
            }

            // The redraw comes after the setting is written, so the visuals read the new mode.
            UpdateVisualsToCurrentAudioSettings();
        }
    }
}
