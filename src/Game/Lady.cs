using System.Collections;
using Spine.Unity;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Game
{
    /// <summary>
    /// Represents the end goal in each level. The Player jumps on to the lady's balcony to receive a kiss and finish the level.
    /// </summary>
    public class Lady : MonoBehaviour 
    {
        [SerializeField]
        private Transform targetTransform;
        [SerializeField]
        private Transform mouthTransform;
        [SerializeField]
        private new AudioClip soundKiss = null;
        [SerializeField]
        private SkeletonAnimation ladySkeletonAnimation;
        [SerializeField]
        private GameObject ladyGO;
        [SerializeField]
        private new ParticleSystem _particleSystem;
        [SerializeField]
        private GameObject kissPrefab;
        [SerializeField]
        private GameObject heartFXPrefab;
        [SerializeField]
        private GameObject heartFaintFXPrefab;
        [SerializeField]
        private SpriteRenderer window;
        [SerializeField]
        private SpriteRenderer balustrade;

        public bool HasBeenKissed { get; private set; }
        public Transform TargetTransform { get { return targetTransform; } }

        private GlobalEvents globalEvents;
        private LadyConfig ladyConfig;
        private int kissesGiven;
        private bool shouldTurn = true;
        private bool playAudioOnce = true;

        protected void Start()
        {
            ladySkeletonAnimation.state.SetAnimation(0, "Idle", true);
            globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
        }

        protected void Update()
        {
            if (!shouldTurn)
            {
                return;
            }

            //turn to where the player is
            var playerPos = Player.PlayerInstance.transform.position;
            // Sign returns 1 when the player is level with the lady, so she faces the default way;
            // negated so the sprite's scale.x flips to face the player.
            var turnDirection = -Mathf.Sign(playerPos.x - ladyGO.transform.position.x );
            // Abs keeps the original scale magnitude so repeated flips never compound.
            ladyGO.transform.localScale = new Vector3(Mathf.Abs(ladyGO.transform.localScale.x) * turnDirection, ladyGO.transform.localScale.y, ladyGO.transform.localScale.z);
            // playAudioOnce gates the start event so it fires once per entry into view, not every
            // frame.
            if (isInScreenBounds() && playAudioOnce)
            {
                globalEvents.Invoke(new UIAudioEvent("PRINCESS_IDLE_START"));
                playAudioOnce = false;
            }
            else if(!isInScreenBounds() && !playAudioOnce)
            {
                globalEvents.Invoke(new UIAudioEvent("PRINCESS_IDLE_STOP"));
            } 
            
            CheckIfPlayerSkippedPrincess();
        }

        protected void OnDestroy()
        {
            // Sends the stop event even if the lady never came on screen, so any idle sound
            // started elsewhere is ended.
            globalEvents.Invoke(new UIAudioEvent("PRINCESS_IDLE_STOP"));
        }

        public bool isInScreenBounds()
        {
			//isInScreenBounds indirectly controls idle princess audio 
            if (Camera.main == null)
            {
                // Without a main camera the lady counts as off screen, which drives the idle stop
                // event in Update.
                return false;
            }
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);

            if (screenPoint.y > 0 && screenPoint.y < Screen.height)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Each lady is a different prefab, initialised here when instantiated.
        /// </summary>
        public void Initialize(LadyConfig ladyConfig, int kissesGiven)
        {
            this.ladyConfig = ladyConfig;
            this.kissesGiven = kissesGiven;
        }

        /// <summary>
        /// Prevents lady from turning to player position (ie. if player jumps under the Lady animation).
        /// </summary>
        public void StopTurning()
        {
            shouldTurn = false;
        }

        /// <summary>
        /// Plays the kiss animation and audio, then spawns the heart effects and kisses.
        /// </summary>
        public void PerformKiss()
        {
            // Guards against a second kiss from both the landing and the skipped-player check.
            if (HasBeenKissed)
            {
                return;
            }

            HasBeenKissed = true;
            ladySkeletonAnimation.state.SetAnimation(0, "Kiss", false);
            // Idle sound is stopped before the kiss sound so the two never overlap.
            globalEvents.Invoke(new UIAudioEvent("PRINCESS_IDLE_STOP"));
            globalEvents.Invoke(new UIAudioEvent("PRINCESS_KISSED"));
            // Timing follows the player's kiss animation, not the lady's.
            float animationDuration = Player.PlayerInstance.GetAnimationDuration("Kiss");
            // Hearts and kisses start 0.8 s before the player's animation ends; e.g. a 2 s
            // animation spawns them at 1.2 s, fainted hearts at 2 s. A duration under 0.8 s gives
            // a negative wait, which yields one frame.
            StartCoroutine(InstantiateHeartFXAndKiss(animationDuration - 0.8f));
            StartCoroutine(InstantiateFaintedHearts(animationDuration));
        }

        public void SetTheme(TowerTheme theme, ThemeConfigService themeConfigService)
        {
            window.sprite = themeConfigService.GetTheme(theme).PrincessWindow;
            balustrade.sprite = themeConfigService.GetTheme(theme).PrincessBalustrade;
        }

        /// <summary>
        /// In case the Player somehow slips though the scene and is > than 5 units in Y of the Lady, perform a kiss.
        /// </summary>
        private void CheckIfPlayerSkippedPrincess()
        {
            if (Player.PlayerInstance != null)
            {
                Vector3 playerPosition = Player.PlayerInstance.Position;
                // Fallback that finishes the level if the player ends up more than 5 units above
                // the lady without landing.
                if (playerPosition.y > transform.position.y + 5f && !HasBeenKissed)
                {
                    PerformKiss();
                }
            }
        }

        /// <summary>
        /// Scene effects on kissing
        /// </summary>
        private IEnumerator InstantiateFaintedHearts(float timeToWait)
        {
            yield return new WaitForSeconds(timeToWait);
            GameObject heartsGO = Instantiate(heartFaintFXPrefab, transform);
            heartsGO.transform.localPosition = new Vector3(0.45f,1f,0f);
        }

        /// <summary>
        /// Scene effects on kissing, sends kisses to Player
        /// </summary>
        private IEnumerator InstantiateHeartFXAndKiss(float timeToWait)
        {
            yield return new WaitForSeconds(timeToWait);
            GameObject heartsGO = Instantiate(heartFXPrefab, transform);
            heartsGO.transform.localPosition = new Vector3(0f, 0.68f, 0f);
            // Spawns one kiss per remaining kissesGiven, 0.1 s apart; zero or negative spawns
            // none. The count is consumed, so a later call spawns nothing.
            while (kissesGiven > 0)
            {
                kissesGiven--;
                Kiss kiss = Instantiate(kissPrefab, mouthTransform.position, Quaternion.identity).GetComponent<Kiss>();
                // ladyConfig comes from Initialize; it must be called before a kiss is sent.
                kiss.SetLadyType(ladyConfig.LadyType);
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
