/*
 * Plays the game's music on one shared "music" track, switching pieces through short coroutine
 * sequences that fade out, wait, and start the next clip. Every public Play method first stops all
 * coroutines started under this service's context, so only the latest sequence runs and any
 * pending restore or follow-up clip is cancelled. The private Play records each requested asset as
 * the last music even when audio is off, so the music toggle and the gift jingles can resume it
 * later. Player death and music-toggle events arrive through GlobalEvents subscriptions made in
 * the constructor, and MusicServiceFactory builds the service from the locator.
 */
namespace Game
{
    using System.Collections;

    using Sticky.Utils;
    using Sticky.Utils.Audio;
    using Sticky.Utils.Services;
    using Sticky.Utils.Services.Internal;
    using Sticky.Utils.Settings;
    using UnityEngine.Audio;

    public class MusicService : IService
    {
        public const string WEAVE_LOGO_PATH = "Music/weave-logo";
        public const string MENU_MUSIC_PATH = "Music/music-menu";
        public const string RESULTS_MUSIC_PATH = "Music/music-results";
        public const string INGAME_MUSIC_PATH = "Music/music-ingame";
        public const string START_MUSIC_PATH = "Music/game-start";
        public const string GAME_OVER_MUSIC_PATH = "Music/game-end";
        public const string GACHAPON_MUSIC_PATH = "Music/music-gachapon";
        public const string CUSTOMIZATION_MUSIC_PATH = "Music/music-customization";
        public const string GIFT_CLAIMED_PATH = "Music/gift_claimed";
        public const string GIFT_CLAIMED_CLAP_PATH = "Music/gift_claimed_clap";
        public const string GIFT_CLAIMED_GACHAPON_PATH = "Music/gift_claimed_gachapon";

        /// <summary>
        /// Names passed to SetSnapshot; they must match snapshots defined on the main mixer.
        /// </summary>
        public const string SNAPSHOT_DEFAULT = "Default";
        public const string SNAPSHOT_POWERUP = "Powerup";

#pragma warning disable 0414
        private AudioAsset weaveLogo;
        private AudioAsset menuMusic;
        private AudioAsset ingameMusic;
        private AudioAsset resultMusic;
        private AudioAsset gameOverMusic;
        private AudioAsset gachaponMusic;
        private AudioAsset customizationMusic;

        private AudioAsset giftClaimed;
        private AudioAsset giftClaimedClap;
        private AudioAsset giftClaimedGachapon;
#pragma warning restore 0414

        private AudioTrackImpl audioTrackImpl;
        private CoroutineService coroutineService;
        private AudioSettingsService audioSettingsService;
        private AudioMixerService audioMixerService;

        private AudioAsset lastRequestedMusic;
        private bool _pitchMusic = false;

        private AudioMixerSnapshot defaultSnapshot;
        private AudioMixerSnapshot powerupSnapshot;

        public MusicService(
            AudioService audioService,
            CoroutineService coroutineService,
            GlobalEvents globalEvents,
            AudioMixerService audioMixerService,
            AudioSettingsService audioSettingsService)
        {
            this.coroutineService = coroutineService;
            this.audioSettingsService = audioSettingsService;
            this.audioMixerService = audioMixerService;
            // The cast uses as, so a track of any other type leaves this field null.
            this.audioTrackImpl = audioService.GetOrCreate("AudioTrackImpl", "music") as AudioTrackImpl;

            // Each clip is loaded once here from its resource path and kept in a field.
            this.weaveLogo = WEAVE_LOGO_PATH.Load<AudioAsset>();
            this.menuMusic = MENU_MUSIC_PATH.Load<AudioAsset>();
            this.ingameMusic = INGAME_MUSIC_PATH.Load<AudioAsset>();
            this.resultMusic = RESULTS_MUSIC_PATH.Load<AudioAsset>();
            this.gameOverMusic = GAME_OVER_MUSIC_PATH.Load<AudioAsset>();
            this.gachaponMusic = GACHAPON_MUSIC_PATH.Load<AudioAsset>();
            this.customizationMusic = CUSTOMIZATION_MUSIC_PATH.Load<AudioAsset>();

            this.giftClaimed = GIFT_CLAIMED_PATH.Load<AudioAsset>();
            this.giftClaimedClap = GIFT_CLAIMED_CLAP_PATH.Load<AudioAsset>();
            this.giftClaimedGachapon = GIFT_CLAIMED_GACHAPON_PATH.Load<AudioAsset>();

            // These subscriptions let game events change the music without the caller holding a
            // reference to this service.
            globalEvents.Subscribe<PlayerDiedEvent>(this.OnPlayerDiedEvent);
            globalEvents.Subscribe<MusicToggleEvent>(this.OnMusicToggleEvent);
        }

        public void SetSnapshot(string snapshotName)
        {
            // Looks the name up on the main mixer and transitions to it over 0.1 seconds; an
            // unknown name only logs an error and leaves the current snapshot in place.
            AudioMixerSnapshot snapshot = this.audioMixerService.MainMixer.FindSnapshot(snapshotName);
            if (snapshot != null)
            {
                snapshot.TransitionTo(0.1f);
            }
            else
            {
                UnityEngine.Debug.LogError("[MusicService] Could not find snapshot: " + snapshotName);
            }
        }

        /// <summary>
        /// This does not stop a running sequence coroutine, so a pending Play inside one can still
        /// start music after this call.
        /// </summary>
        public void Stop(float fadeDuration = 0f)
        {
            this.audioTrackImpl.FadeOutAndStopCurrentTrack(fadeDuration);
        }

        public void Pause()
        {
            this.audioTrackImpl.Pause();
        }

        public void Unpause()
        {
            this.audioTrackImpl.Unpause();
        }

        public void PlayIntroMusic()
        {
            // Stopping the context first cancels any sequence that is still waiting, such as a
            // gift jingle that would otherwise restore the previous music later.
            this.coroutineService.StopContext(this);

            this.coroutineService.StartCoroutine(this.DoPlayIntroMusic(), this, string.Empty);
        }

        public void PlayMenuMusic()
        {
            this.coroutineService.StopContext(this);

            this.coroutineService.StartCoroutine(
                this.DoPlayMenuMusic(),
                this,
                string.Empty);
        }

        public void PlayStartMusic()
        {
            this.coroutineService.StopContext(this);

            this.coroutineService.StartCoroutine(
                this.DoPlayStartMusic(),
                this,
                string.Empty);
        }

        public void PlayGameOverMusic()
        {
            this.coroutineService.StopContext(this);

            this.coroutineService.StartCoroutine(
                this.DoPlayGameOverMusic(),
                this,
                string.Empty);
        }

        public void PlayGachaponMusic()
        {
            this.coroutineService.StopContext(this);

            this.coroutineService.StartCoroutine(
                this.DoPlayGachaponMusic(),
                this,
                string.Empty);
        }

        public void PlayCustomizationMusic()
        {
            this.coroutineService.StopContext(this);

            this.coroutineService.StartCoroutine(
                this.DoPlayCustomizationMusic(),
                this,
                string.Empty);
        }

        public void PlayGiftClaimed()
        {
            this.coroutineService.StopContext(this);

            this.coroutineService.StartCoroutine(this.DoPlayGiftClaimed(), this, string.Empty);
        }

        public void PlayGiftClaimedClap()
        {
            this.coroutineService.StopContext(this);

            this.coroutineService.StartCoroutine(this.DoPlayGiftClaimedClap(), this, string.Empty);
        }

        public void PlayGiftClaimedGachapon()
        {
            this.coroutineService.StopContext(this);

            this.coroutineService.StartCoroutine(this.DoPlayGiftClaimedGachapon(), this, string.Empty);
        }

        /// <summary>
        /// The asset is recorded before the setting check, so with audio off nothing plays but
        /// lastRequestedMusic still tracks what the game wants, and the toggle handler can resume
        /// it.
        /// </summary>
        private void Play(AudioAsset audioAsset, float fadeDuration = 0f)
        {
            this.lastRequestedMusic = audioAsset;

            if (this.audioSettingsService.CurrentSetting == AudioSettingsService.AudioMode.ON)
            {
                this.audioTrackImpl.Play(audioAsset, fadeDuration);
            }
        }

        private IEnumerator DoPlayIntroMusic()
        {
            this.Play(this.weaveLogo);

            // Yields each frame while the timer evaluates true, which lasts the logo clip's length
            // minus one second (3 seconds for a 4-second clip); nothing plays afterwards, and a
            // later StopContext can end the wait early.
            Timer t = new Timer(this.weaveLogo.Clip.length - 1f, true);

            while (t)
            {
                yield return null;
            }
        }

        private IEnumerator DoPlayMenuMusic()
        {
            // WaitForSecondsRealtime uses unscaled time, so the half-second delay still elapses
            // when Time.timeScale is zero.
            yield return new UnityEngine.WaitForSecondsRealtime(0.5f);

            this.Play(this.menuMusic);
        }

        private IEnumerator DoPlayStartMusic()
        {
            // Fades the old track over 0.1 s and waits the same 0.1 s before starting the in-game
            // music, so the fade has run its length first.
            this.audioTrackImpl.FadeOutAndStopCurrentTrack(0.1f);

            yield return new UnityEngine.WaitForSecondsRealtime(0.1f);

            this.Play(this.ingameMusic);
        }

        private IEnumerator DoPlayGameOverMusic()
        {
            // Waits the game-over clip's length minus two seconds, then switches to the results
            // music; for a 6-second clip the switch comes after 4 seconds. The game-over clip
            // itself is started by OnPlayerDiedEvent, not here.
            Timer t = new Timer(this.gameOverMusic.Clip.length - 2f, true);
            while (t)
            {
                yield return null;
            }

            this.Play(this.resultMusic);
        }

        private IEnumerator DoPlayGachaponMusic()
        {
            // The 0.8 s wait outlasts the 0.5 s fade, leaving 0.3 s of silence before the gachapon
            // music starts.
            this.audioTrackImpl.FadeOutAndStopCurrentTrack(0.5f);

            yield return new UnityEngine.WaitForSecondsRealtime(0.8f);

            this.Play(this.gachaponMusic);
        }

        private IEnumerator DoPlayCustomizationMusic()
        {
            // Same pattern with a 0.2 s fade and a 0.3 s wait, which leaves 0.1 s of silence.
            this.audioTrackImpl.FadeOutAndStopCurrentTrack(0.2f);

            yield return new UnityEngine.WaitForSecondsRealtime(0.3f);

            this.Play(this.customizationMusic);
        }

        private IEnumerator DoPlayGiftClaimed()
        {
            // The music to return to is captured before Play overwrites lastRequestedMusic with
            // the jingle.
            AudioAsset lastMusic = this.lastRequestedMusic;
            this.Play(this.giftClaimed, 0.5f);

            // Polls once per frame until the track stops reporting that it is playing, then
            // requests the captured music again.
            while (this.audioTrackImpl.ChanneledAudio.IsPlaying)
            {
                yield return null;
            }

            this.Play(lastMusic);
        }

        private IEnumerator DoPlayGiftClaimedClap()
        {
            AudioAsset lastMusic = this.lastRequestedMusic;
            // Same flow as DoPlayGiftClaimed, using the clap jingle and a 0.1 s fade duration.
            this.Play(this.giftClaimedClap, 0.1f);

            while (this.audioTrackImpl.ChanneledAudio.IsPlaying)
            {
                yield return null;
            }

            this.Play(lastMusic);
        }

        private IEnumerator DoPlayGiftClaimedGachapon()
        {
            AudioAsset lastMusic = this.lastRequestedMusic;
            // Same flow again, using the gachapon jingle with a 0.5 s fade duration.
            this.Play(this.giftClaimedGachapon, 0.5f);

            while (this.audioTrackImpl.ChanneledAudio.IsPlaying)
            {
                yield return null;
            }

            this.Play(lastMusic);
        }

        private void OnPlayerDiedEvent(PlayerDiedEvent e)
        {
            // Plays directly without stopping the context, so any sequence that is already running
            // keeps running.
            this.Play(this.gameOverMusic);
        }

        private void OnMusicToggleEvent(MusicToggleEvent e)
        {
            // On enable, replays whatever was last requested, including music that was requested
            // while audio was off.
            if (e.musicEnabled)
            {
                this.Play(this.lastRequestedMusic);
            }
            else
            {
                // On disable, pending sequences are cancelled first so that none of them can
                // restart music after the fade-out.
                this.coroutineService.StopContext(this);
                this.audioTrackImpl.FadeOutAndStopCurrentTrack();
            }
        }
    }

    /// <summary>
    /// Resolves the five services the constructor needs from the locator; the constructor takes the
    /// mixer service before the audio settings service.
    /// </summary>
    public class MusicServiceFactory : IServiceFactory<MusicService>
    {
        public MusicService Construct(IServiceLocator serviceLocator)
        {
            var audioService = serviceLocator.Get<AudioService>();
            var coroutineService = serviceLocator.Get<CoroutineService>();
            var globalEvents = serviceLocator.Get<GlobalEvents>();
            var audioSetting = serviceLocator.Get<AudioSettingsService>();
            var audioMixerService = serviceLocator.Get<AudioMixerService>();

            return new MusicService(audioService, coroutineService, globalEvents, audioMixerService, audioSetting);
        }
    }
}
