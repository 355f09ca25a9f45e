/*
 * Runs the end-of-run results screen: it shows the objective and score, counts the coin and kiss
 * totals up from their pre-run values, flies kiss sprites into a level progress bar, fills in the
 * player's kiss leaderboard rank, and opens the level-up dialog when levels are pending. Awake
 * resolves the services, sets every widget to its pre-animation state and subscribes to score,
 * submit and login events. Start then waits for the intro animation and for this screen to be the
 * top layer before starting the score counters. AnimateScoreCounters plays score, coins and kisses
 * in sequence and finally sets scoreAnimationsCompleted, which Update reads to keep offering the
 * level-up dialog.
 */
using System;
using System.Collections;
using Spine;
using Spine.Unity;
using Sticky.Utils;
using Sticky.Utils.Animations;
using Sticky.Utils.Downloads;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Flow;
using Sticky.Utils.Injection;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;
using Sticky.Utils.Tracking;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using WeaveUI;

namespace Game
{
    /// <summary>
    /// Must receive its LayerActivator through RegisterActivator before Start's wait loop, Update
    /// or the counter coroutine read activator.TopLayer, because each of those dereferences it
    /// without a null check.
    /// </summary>
    public class ResultScreenV4 : MonoBehaviour, IActivatorInteractor
    {
        /// <summary>
        /// Delay between spawning two flying kisses. IncreaseGradually also uses it as the step
        /// added to the easing progress after each counted value.
        /// </summary>
        private const float KISS_SPAWN_DELAY = 0.1f;
        /// <summary>
        /// A kiss's Lerp factor grows by KISS_TRAVEL_UPDATE_FREQUENCY / KISS_TRAVEL_TIME each tick,
        /// which is 0.033 / 0.25 = 0.132. The factor passes 1 on the ninth tick, so a flight takes
        /// about nine waits, roughly 0.3 s.
        /// </summary>
        private const float KISS_TRAVEL_TIME = 0.25f;
        private const float KISS_TRAVEL_UPDATE_FREQUENCY = 0.033f;
        /// <summary>
        /// Pause after the kiss animation before the level-up dialog opens.
        /// </summary>
        private const float WAIT_BEFORE_LEVEL_UP_POPUP_TIME = 1.0f;

        [SerializeField]
        private LeaderboardListView leaderboardListView;

        [SerializeField]
        private GameObject tourneyEndedGO;
        [SerializeField]
        private GameObject scoreElementsGO;
        [SerializeField]
        private GameObject beatHighscoreGO;
        [SerializeField]
        private SerializedString goalNotReachedString;
        [SerializeField]
        private SerializedString defaultKissString;
        [SerializeField]
        private SerializedString maxLevelString;
        [SerializeField]
        private SerializedString levelUpString;
        [SerializeField]
        private Image objectiveIcon;
        [SerializeField]
        private GameObject timeElementsParent;
        [SerializeField]
        private Animator levelUpAnimator;
        [SerializeField]
        private UIElement objectiveTextElement;
        /// <summary>
        /// Each text or button property looks up its component on the serialized UIElement at every
        /// access, so the element must stay assigned for the screen's whole life.
        /// </summary>
        private UIElementTextSetting objectiveText { get { return objectiveTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField]
        private UIElement timeTextElement;
        private UIElementTextSetting timeText { get { return timeTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField]
        private UIElement scoreTitleTextElement;
        private UIElementTextSetting scoreTitleText { get { return scoreTitleTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField]
        private UIElement scoreAmountTextElement;
        private UIElementTextSetting scoreAmountText { get { return scoreAmountTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField]
        private UIElement coinsTextElement;
        private UIElementTextSetting coinsText { get { return coinsTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField]
        private Animator coinsAddedAnimator;
        [SerializeField]
        private UIElement coinsAddedTextElement;
        private UIElementTextSetting coinsAddedText { get { return coinsAddedTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField]
        [FormerlySerializedAs("ticketsTextElement")]
        private UIElement kissCollectedAmountElement;
        private UIElementTextSetting kissCollectedAmountText { get { return kissCollectedAmountElement.Get<UIElementTextSetting>(); } }
        [SerializeField]
        private UIElement topKissesTextElement;
        private UIElementTextSetting topKissesText { get { return topKissesTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField]
        private UIElement levelTextElement;
        private UIElementTextSetting levelText { get { return levelTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField]
        private UIElement bottomKissesTextElement;
        private UIElementTextSetting bottomKissesText { get { return bottomKissesTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField]
        private UIElement bottomKissesAddedTextElement;
        private UIElementTextSetting bottomKissesAddedText { get { return bottomKissesAddedTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField]
        private Animator kissesAddedAnimator;
        [SerializeField]
        private RectTransform kissFill;

        [SerializeField]
        private GameObject leaderboardElements;
        [SerializeField]
        private GameObject[] leaderboardFeedackElements;
        [SerializeField]
        private GameObject leaderboardLoginElement;
        [SerializeField]
        private UIElement loginButtonElement;
        private StickyButton loginButton { get { return loginButtonElement.Get<StickyButton>(); } }
        [SerializeField]
        private UIElement backButtonElement;
        private StickyButton backButton { get { return backButtonElement.Get<StickyButton>(); } }
        [SerializeField]
        private UIElement continueButtonElement;
        private StickyButton continueButton { get { return continueButtonElement.Get<StickyButton>(); } }
        [SerializeField]
        private UIElement restartButtonElement;
        private StickyButton restartButton { get { return restartButtonElement.Get<StickyButton>(); } }
        [SerializeField]
        private UIElement gachaElement;
        private StickyButton gachaButton { get { return gachaElement.Get<StickyButton>(); } }

        [SerializeField]
        private AudioClip resultScreenAudio;

        [SerializeField]
        private GameObject kissPrefab;
        [SerializeField]
        private Transform kissParent;
        [SerializeField]
        private Transform kissOrigin;
        [SerializeField]
        private Transform kissTarget;
        [SerializeField]
        private GameObject greatestKisserNoScoresElement; //shown when not logged in
        [SerializeField]
        private UIElement greatestKisserScoreTextNoScoreElement; //shown when not logged in
        private UIElementTextSetting greatestKisserScoreTextNoScoreText { get { return greatestKisserScoreTextNoScoreElement.Get<UIElementTextSetting>(); } }
        [SerializeField]
        private GameObject greatestKisserElement; //hidden when not logged in
        [SerializeField]
        private GameObject greatestKisserUpArrow;
        [SerializeField]
        private GameObject greatestKisserDownArrow;
        [SerializeField]
        private RankBannerView greatestKisserBanner;
        [SerializeField]
        private Image greatestKisserAvatar;
        [SerializeField]
        private UIElement greatestKisserScoreTextElement;
        private UIElementTextSetting greatestKisserScoreText { get { return greatestKisserScoreTextElement.Get<UIElementTextSetting>(); } }
        /// <summary>
        /// Used in SetKissProgress to map the fill fraction to the bar's anchorMax.y, as progress *
        /// (1 - margin) + margin.
        /// </summary>
        [SerializeField]
        private float kissFillBottomMargin = 5;
        [SerializeField]
        private GameObject boostCoinMultiplierRoot;
        [SerializeField]
        private UIElement boostCoinMultiplierTextElement;
        private UIElementTextSetting boostCoinMultiplierText { get { return boostCoinMultiplierTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField]
        private SkeletonAnimation skeletonAnimation;

        private LocalizationLibrary localizationLibrary;
        private StatLogger statLogger;
        private GameScoreService gameScoreService;
        private ScoreService scoreService;
        private CurrentObjectiveService currentObjectiveService;
        private GlobalEvents globalEvents;
        private TournamentHelper tournamentHelper;
        private ProgressionService progressionService;
        private PopupService popupService;
        private OnboardingService onboardingService;
        private AvatarImageDownloadService avatarIconService;
        private InventoryService inventoryService;
        private BoostCoinMultiplierService boostCoinMultiplierService;
        private LayerActivator activator;
        /// <summary>
        /// Animator on the first child Canvas. Start polls it for the "IdleInScreen" state before
        /// any counter runs.
        /// </summary>
        private Animator canvasAnimator;
        /// <summary>
        /// Kiss leaderboard rank read once in Awake from LastKnownKissRankTrackerService. -1 means
        /// no earlier rank, and the arrow logic treats that as climbing.
        /// </summary>
        private int lastKnownKissRank;
        /// <summary>
        /// Set only at the end of AnimateScoreCounters. Until then Update does not disable buttons
        /// or reopen the level-up dialog.
        /// </summary>
        private bool scoreAnimationsCompleted;

        protected void Awake()
        {
            localizationLibrary = GlobalServiceLocator.Instance.Get<LocalizationLibrary>();
            statLogger = GlobalServiceLocator.Instance.Get<StatLogger>();
            gameScoreService = GlobalServiceLocator.Instance.Get<GameScoreService>();
            scoreService = GlobalServiceLocator.Instance.Get<ScoreService>();
            currentObjectiveService = GlobalServiceLocator.Instance.Get<CurrentObjectiveService>();
            tournamentHelper = GlobalServiceLocator.Instance.Get<TournamentHelper>();
            globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            progressionService = GlobalServiceLocator.Instance.Get<ProgressionService>();
            popupService = GlobalServiceLocator.Instance.Get<PopupService>();
            onboardingService = GlobalServiceLocator.Instance.Get<OnboardingService>();
            inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();
            avatarIconService = GlobalServiceLocator.Instance.Get<AvatarImageDownloadService>();
            boostCoinMultiplierService = GlobalServiceLocator.Instance.Get<BoostCoinMultiplierService>();
            lastKnownKissRank = GlobalServiceLocator.Instance.Get<LastKnownKissRankTrackerService>().GetLastKnownKissRank();
            // The rule value gets an "X" suffix, so a rule of 2 shows "2X". The label's root stays
            // hidden until the coin animation finds the multiplier active.
            boostCoinMultiplierText.SetData(GlobalServiceLocator.Instance.Get<RuleService>().GetIntRule("boostCoinMultiplierAmount").Value + "X");
            // Throws if no child Canvas exists or that Canvas has no Animator, because neither
            // lookup is checked.
            canvasAnimator = gameObject.GetComponentInChildren<Canvas>().GetComponent<Animator>();
            boostCoinMultiplierRoot.SetActive(false);

            // Only one of the two greatest-kisser panels should end up visible. The ranked panel
            // starts hidden and is shown once a rank arrives.
            greatestKisserNoScoresElement.gameObject.SetActive(!scoreService.LoginService.IsLoggedIn);
            greatestKisserElement.gameObject.SetActive(false);

            SetOnboardingElements();

            beatHighscoreGO.SetActive(false);

            objectiveText.SetData(currentObjectiveService.CurrentTournamentConfigData.Title);
            objectiveIcon.sprite = currentObjectiveService.CurrentTournamentConfigData.Image;
            // SetObjective may later replace this title with goalNotReachedString once the run's
            // objective is checked.
            scoreTitleText.SetData(currentObjectiveService.CurrentObjective.ObjectiveConfig.ScoreUnit);

            tourneyEndedGO.SetActive(false);
            // Only tournament objectives have a timed leaderboard. The cast below assumes that
            // leaderboard is a TimedLeaderboardConfigData and throws otherwise.
            if(currentObjectiveService.CurrentObjective.AssociatedTournament != null)
            {
                timeElementsParent.SetActive(true);

                TimedLeaderboardConfigData leaderboard = (TimedLeaderboardConfigData)currentObjectiveService.CurrentObjective.Leaderboard;
                timeText.SetData(localizationLibrary.GetLocalizedShortTimeSpan(leaderboard.GetTimeSpanLeft()));

                // For a tournament that has ended, the score block is swapped for the "ended"
                // object, although the counters still run on the hidden elements.
                if(leaderboard.HasEnded)
                {
                    tourneyEndedGO.SetActive(true);
                    scoreElementsGO.SetActive(false);
                }
            }
            else
            {
                timeElementsParent.SetActive(false);
            }

            // Must run before Start's counters, because it stores the pre-run kiss progress and
            // writes the pre-run coin total that the animations count up from.
            SetScoreElementDefaults();

            globalEvents.Invoke(new UIAudioEvent("RESULTS_CROWD"));

            scoreService.ScoreRetrievedEvent += OnScoreRetrievedEvent;
            gameScoreService.SubmitScoreCompletedEvent += OnSubmitScoreCompletedEvent;
            // The submit may have finished before this screen loaded. In that case the event will
            // not fire again, so the banner is set straight away. The subscription above covers
            // the later case.
            if(gameScoreService.ScoreSubmitComplete)
            {
                SetHighscoreBanner();
            }

            // The tournament leaderboard list is built only for a logged-in player who has
            // finished onboarding. A logged-out player instead waits for LoggedInEvent, which can
            // later trigger the kiss-rank fetch.
            if(scoreService.LoginService.IsLoggedIn && onboardingService.GetCurrentStep() == OnboardingStep.Finish)
            {
                if(currentObjectiveService.CurrentObjective.AssociatedTournament != null)
                {
                    // Same argument list as in OnLoginButtonClickedEvent. Keep the two calls in
                    // step if either one changes.
                    leaderboardListView.Initialize(currentObjectiveService.CurrentObjective.AssociatedTournament.ActiveOrAvailableLeaderboard, currentObjectiveService.CurrentObjective.ObjectiveConfig.TimeIsScore, 3, 1, 0, false, false, true, false, false);
                }
            }
            else if(!scoreService.LoginService.IsLoggedIn)
            {
                scoreService.LoginService.LoggedInEvent += OnLoggedInEvent;
            }
        }

        /// <summary>
        /// The success flag is ignored. SetHighscoreBanner reads gameScoreService.HasHighScoreBeat,
        /// whatever the outcome.
        /// </summary>
        private void OnSubmitScoreCompletedEvent(bool success)
        {
            SetHighscoreBanner();
        }

        /// <summary>
        /// Runs as a coroutine. The leaderboard request starts right away, but the score counters
        /// wait until the canvas intro reaches "IdleInScreen" and no other layer sits above this
        /// screen.
        /// </summary>
        protected IEnumerator Start()
        {
            if(scoreService.LoginService.IsLoggedIn && onboardingService.GetCurrentStep() == OnboardingStep.Finish)
            {
                AttemptGetGreatestKisserLeaderboard();
            }
            else
            {
                SetKissesForOfflineLeaderboardElement();
            }

            // Polls once per frame with no timeout. If another layer stays on top, or the state is
            // never reached, SetObjective never runs.
            while(!canvasAnimator.GetCurrentAnimatorStateInfo(0).IsName("IdleInScreen") || activator.TopLayer != activator)
            {
                yield return null;
            }

            SetObjective(currentObjectiveService.CurrentObjective);
        }

        /// <summary>
        /// Runs every frame, so the leaderboard group follows login changes after onboarding has
        /// finished.
        /// </summary>
        protected void Update()
        {
            if(onboardingService.GetCurrentStep() == OnboardingStep.Finish)
            {
                leaderboardElements.SetActive(scoreService.LoginService.IsLoggedIn);
            }

            // While level-ups are still pending after the counters finish, all five buttons stay
            // locked. The dialog is requested on every frame in which this screen is the top
            // layer, and its callback unlocks the buttons and redraws the progress bar.
            if(scoreAnimationsCompleted && progressionService.NumLevelUpsAvailable > 0)
            {
                loginButton.interactable = false;
                backButton.interactable = false;
                restartButton.interactable = false;
                gachaButton.interactable = false;
                continueButton.interactable = false;
                if (activator.TopLayer == activator)
                {
                    popupService.ShowDialog(
                            "LEVEL_UP_FADER",
                            delegate (LayerActivator activator)
                            {
                                SetLevelUpPopupShown();
                            },
                            "ANY",
                             true,
                             true);
                }
            }
        }

        /// <summary>
        /// Removes all three handlers, including LoggedInEvent, which was only added when logged
        /// out. Removing a handler that was never added is a no-op for C# events. Then it stops the
        /// counter sounds and all UI audio.
        /// </summary>
        protected void OnDestroy()
        {
            scoreService.ScoreRetrievedEvent -= OnScoreRetrievedEvent;
            gameScoreService.SubmitScoreCompletedEvent -= OnSubmitScoreCompletedEvent;
            scoreService.LoginService.LoggedInEvent -= OnLoggedInEvent;
            globalEvents.Invoke(new UIAudioEvent("RESULTS_COINS_COUNTER_STOP"));
            globalEvents.Invoke(new UIAudioEvent("RESULTS_HEIGHT_COUNTER_STOP"));
            globalEvents.Invoke(new UIAudioEvent("STOP_ALL"));
        }

        public void RegisterActivator(LayerActivator activator)
        {
            this.activator = activator;
        }

        /// <summary>
        /// A failed login leaves the offline kiss panel as it is. Only success starts the rank
        /// fetch.
        /// </summary>
        private void OnLoggedInEvent(bool success, bool wasSilentLogin, Error error, IAuthenticationData authenticationData)
        {
            if(success)
            {
                AttemptGetGreatestKisserLeaderboard();
            }
        }

        /// <summary>
        /// Hides both greatest-kisser panels while "kissLeaderboard" is fetched. The callback then
        /// shows either the ranked panel or, on failure or a rank of -1, the offline total.
        /// </summary>
        private void AttemptGetGreatestKisserLeaderboard()
        {
            greatestKisserNoScoresElement.gameObject.SetActive(false);
            greatestKisserElement.gameObject.SetActive(false);
            scoreService.GetScores("kissLeaderboard", delegate (bool success, Error error, HighscoreData score)
            {
                // The reply may arrive after this screen is destroyed. Unity's overloaded null
                // check catches a destroyed component before any serialized reference is touched.
                if(this == null || !gameObject)
                {
                    return;
                }

                if(success && score.Rank != -1)
                {
                    greatestKisserElement.gameObject.SetActive(true);
                    greatestKisserBanner.SetFromScore(score.UserScore);
                    avatarIconService.LoadAvatar(greatestKisserAvatar, score.UserScore.User.AvatarURL);
                    greatestKisserScoreText.SetData(score.Score);
                    // Arrows compare against the rank stored before this screen opened. A smaller
                    // rank number, or a first rank, counts as climbing.
                    greatestKisserDownArrow.SetActive(lastKnownKissRank != -1 && lastKnownKissRank < score.Rank);
                    greatestKisserUpArrow.SetActive(lastKnownKissRank == -1 || lastKnownKissRank > score.Rank);
                }
                else
                {
                    SetKissesForOfflineLeaderboardElement();
                }
            });
        }

        /// <summary>
        /// Rolls the saved kiss progress back to its pre-run value. For example, 120 total kisses
        /// with 20 from this run stores 100. SetKissProgress(0) then draws the bar from that value,
        /// and the kiss animation adds the 20 back.
        /// </summary>
        private void SetScoreElementDefaults()
        {
            int kissesEarnedFromPreviousRuns = (int)statLogger.GetTotalForStatsOfType("TotalKissesReceived");
            int kissesEarnedInRun = (int)statLogger.GetTotalForStatsOfType("SessionKissesReceived");
            progressionService.SetLastSavedProgressAmount(kissesEarnedFromPreviousRuns - kissesEarnedInRun);
            SetKissProgress(0);

            scoreAmountText.SetData(string.Empty);

            coinsAddedTextElement.gameObject.SetActive(false);
            // The inventory already holds this run's coins, so they are subtracted to show the old
            // balance. For example, 500 coins with 30 picked up shows 470 and "+30", and the
            // counter later rises to 500.
            int coinsPickedUp = (int)statLogger.GetStat("CoinsPickedUp", "SessionScoreType");
            int coinsBeforeRun = inventoryService.GetItemQuantity("coin") - coinsPickedUp;
            coinsText.SetData(coinsBeforeRun);
            if(coinsPickedUp > 0)
            {
                coinsAddedText.SetData("+" + coinsPickedUp);
                coinsAddedTextElement.gameObject.SetActive(true);
            }

            kissCollectedAmountText.SetData("+" + kissesEarnedInRun);
            // The kiss total label under the bar stays hidden at "+0" until AnimateKissesToBottom
            // has finished.
            bottomKissesAddedText.SetData("+0");
            bottomKissesAddedTextElement.gameObject.SetActive(false);
        }

        private void SetOnboardingElements()
        {
            leaderboardElements.SetActive(scoreService.LoginService.IsLoggedIn);

            // Every feedback element starts hidden. Nothing else here turns them back on.
            foreach(GameObject leaderboardFeedback in leaderboardFeedackElements)
            {
                leaderboardFeedback.SetActive(false);
            }

            leaderboardLoginElement.SetActive(!scoreService.LoginService.IsLoggedIn);
            if(!scoreService.LoginService.IsLoggedIn)
            {
                // The listener is added only when logged out, and OnLoginButtonClickedEvent
                // removes it on the first click, so a second click does nothing.
                loginButton.onClick.AddListener(OnLoginButtonClickedEvent);
            }
        }

        /// <summary>
        /// Adds kissesToAdd to the stored progress amount, then redraws the level text, bar, label
        /// and level-up flag from the service. Each flying kiss calls it with 1, and other callers
        /// pass 0 just to redraw.
        /// </summary>
        private void SetKissProgress(int kissesToAdd)
        {
            levelText.SetVariable("level", progressionService.Level);
            int progressAmount = progressionService.LastSavedProgressAmount + kissesToAdd;
            progressionService.SetLastSavedProgressAmount(progressAmount);
            // Read as a fraction of the current level, where 1 or more means the level is full.
            float progress = progressionService.LastProgressSaved;
            // GetNextLevel returning null marks the top level. There the bar is set to zero height
            // and the max-level string is shown.
            bool isMaxLevel = progressionService.GetNextLevel() == null;
            levelUpAnimator.SetBool("levelUp", !isMaxLevel && progress >= 1);
            if(isMaxLevel)
            {
                kissFill.anchorMax = new Vector2(kissFill.anchorMax.x, 0);
                bottomKissesText.SetData(maxLevelString.value.Value);
            }
            else
            {
                float progressBottom = (progress * (1 - kissFillBottomMargin)) + kissFillBottomMargin;
                kissFill.anchorMax = new Vector2(kissFill.anchorMax.x, progressBottom);

                if(progress >= 1)
                {
                    bottomKissesText.SetData(levelUpString.value.Value);
                    levelUpAnimator.SetBool("levelUp", true);
                }
                else
                {
                    bottomKissesText.SetData(defaultKissString.value.Value);

                    // Kisses gained inside the current level. For example, with 130 saved kisses,
                    // 100 needed to reach this level and 50 more per level, the label reads
                    // "30/50".
                    int kissesForNewLevel = progressAmount - progressionService.GetTotalKissesRequiredForCurrentLevel();
                    bottomKissesText.SetData(string.Concat(kissesForNewLevel, "/", progressionService.GetKissesRequiredForNextLevelFromPreviousLevel()));
                }
            }
        }

        private void OnLoginButtonClickedEvent()
        {
            loginButton.onClick.RemoveListener(OnLoginButtonClickedEvent);
            // The login goes through the tournament's leaderboard list only after onboarding has
            // finished. Before that, or without a tournament, a click just removes the listener.
            if(onboardingService.GetCurrentStep() == OnboardingStep.Finish && currentObjectiveService.CurrentObjective.AssociatedTournament != null)
            {
                leaderboardListView.Initialize(currentObjectiveService.CurrentObjective.AssociatedTournament.ActiveOrAvailableLeaderboard, currentObjectiveService.CurrentObjective.ObjectiveConfig.TimeIsScore, 3, 1, 0, false, false, true, false, false);
                leaderboardListView.PerformLogin(null);
            }
        }

        /// <summary>
        /// Score updates for other leaderboards are ignored. Only the current objective's
        /// leaderboard can change the highscore banner.
        /// </summary>
        private void OnScoreRetrievedEvent(HighscoreData score)
        {
            string leaderboardID = currentObjectiveService.CurrentObjective.Leaderboard.LeaderboardID;
            if(score.LeaderboardID == leaderboardID)
            {
                SetHighscoreBanner();
            }
        }

        /// <summary>
        /// Also reached from service events, so it returns when this component has already been
        /// destroyed rather than touching beatHighscoreGO.
        /// </summary>
        private void SetHighscoreBanner()
        {
            if(this == null || !gameObject)
            {
                return;
            }

            beatHighscoreGO.SetActive(gameScoreService.HasHighScoreBeat);
        }

        /// <summary>
        /// Every branch ends in SetScoreObjectiveInt with showScore true. The branches differ only
        /// in the score title: a reachable objective whose goal was not reached gets
        /// goalNotReachedString.
        /// </summary>
        private void SetObjective(BaseObjective objective)
        {
            if(objective is IReachableObjective)
            {
                IReachableObjective reachableObjective = (IReachableObjective)objective;
                if(reachableObjective.GoalReached)
                {
                    scoreTitleTextElement.gameObject.SetActive(true);
                    SetScoreObjectiveInt(objective, true);
                }
                else
                {
                    scoreTitleText.SetData(goalNotReachedString);
                    SetScoreObjectiveInt(objective, true);
                }
            }
            else
            {
                scoreTitleTextElement.gameObject.SetActive(true);
                SetScoreObjectiveInt(objective, true);
            }
        }

        /// <summary>
        /// Picks the static score text and whether the counter animates. Time-based scores and
        /// unreached goals show their text without counting. Others count up from 0 to
        /// objective.Progress in AnimateScoreCounters.
        /// </summary>
        private void SetScoreObjectiveInt(BaseObjective objective, bool showScore)
        {
            if(objective.ObjectiveConfig.TimeIsScore)
            {
                showScore = false;
            }

            if(objective is IReachableObjective)
            {
                IReachableObjective reachableObjective = (IReachableObjective)objective;
                if(!reachableObjective.GoalReached)
                {
                    // For an unreached goal, the tournament helper builds a progress string from
                    // the run score, and that string replaces the plain score.
                    StringItem stringItem = tournamentHelper.GetUpdatedProgress(objective.AssociatedTournament, gameScoreService.RunScore);
                    scoreAmountText.SetData(stringItem);
                    showScore = false;
                }
                else
                {
                    scoreAmountText.SetData(BaseObjective.GetScoreString(objective, gameScoreService.RunScore));
                }
            }
            else
            {
                scoreAmountText.SetData(BaseObjective.GetScoreString(objective, gameScoreService.RunScore));
            }

            // The counter sequence starts only after the score text is written, so when showScore
            // is false the text written here is what stays on screen.
            StartCoroutine(AnimateScoreCounters(objective, showScore));
        }

        /// <summary>
        /// Callback for the level-up dialog. It unlocks the buttons that Update or the counter
        /// coroutine locked, and redraws the bar from the service's progress.
        /// </summary>
        private void SetLevelUpPopupShown()
        {
            loginButton.interactable = true;
            backButton.interactable = true;
            continueButton.interactable = true;
            restartButton.interactable = true;
            gachaButton.interactable = true;

            SetKissProgress(0);
        }

        /// <summary>
        /// Plays the counters strictly in order: score, then coins, then kisses, then the level-up
        /// dialog. Each step is a nested yield, so no later step starts before the earlier one
        /// ends.
        /// </summary>
        private IEnumerator AnimateScoreCounters(BaseObjective objective, bool showScore)
        {
            if(showScore)
            {
                globalEvents.Invoke(new UIAudioEvent("RESULTS_HEIGHT_COUNTER_START"));
                // Counts from 0 to objective.Progress. The text written by SetScoreObjectiveInt is
                // shown until counting starts.
                yield return IncreaseGradually(scoreAmountText, 0, objective.Progress);
                globalEvents.Invoke(new UIAudioEvent("RESULTS_HEIGHT_COUNTER_STOP"));
                globalEvents.Invoke(new UIAudioEvent("RESULTS_HEIGHT_FINISH"));
            }

            int coins = (int)statLogger.GetStat("CoinsPickedUp", "SessionScoreType");
            if(coins > 0)
            {
                globalEvents.Invoke(new UIAudioEvent("RESULTS_COINS_COUNTER_START"));
                yield return new WaitForSecondsRealtime(0.15f);

                if(boostCoinMultiplierService.HasBeenActivated)
                {
                    boostCoinMultiplierRoot.SetActive(true);
                    yield return new WaitForSeconds(0.5f);
                    // With the coin multiplier active, the "+coins" label counts up from the coins
                    // picked up by the multiplier's extra amount before the wallet total starts
                    // moving.
                    yield return IncreaseGradually(coinsAddedText, coins, boostCoinMultiplierService.MultipliedCoinAmountWithoutPickedUpCoins, true);
                }

                coinsAddedAnimator.SetBool("animate", true);

                // Recomputes the pre-run balance the same way SetScoreElementDefaults did, so the
                // wallet counter starts from the value already on screen.
                int coinsBeforeRun = inventoryService.GetItemQuantity("coin") - coins;
                yield return StartCoroutine(IncreaseGradually(coinsText, coinsBeforeRun, coins));

                // Fades every slot of the multiplier's Spine skeleton to transparent over one
                // second. These coroutines are not awaited, so the kiss step starts while the fade
                // is still running.
                if(coins > 0 && boostCoinMultiplierService.HasBeenActivated)
                {
                    foreach(Slot slot in skeletonAnimation.Skeleton.Slots)
                    {
                        StartCoroutine(TransitionColor(slot, Color.white, new Color(1, 1, 1, 0)));
                    }
                }

                globalEvents.Invoke(new UIAudioEvent("RESULTS_COINS_COUNTER_STOP"));
            }

            globalEvents.Invoke(new UIAudioEvent("RESULTS_COINS_FINISH"));

            // The session kiss stat is the count both for the flying kisses and for the "+N"
            // label.
            int kisses = (int)statLogger.GetTotalForStatsOfType("SessionKissesReceived");
            if(kisses > 0)
            {
                yield return StartCoroutine(AnimateKissesToBottom(kisses));
            }

            // The delegate below captures this local. The dialog callback sets it to false, which
            // releases the wait loop further down.
            bool waitForLevelUp = progressionService.NumLevelUpsAvailable > 0 && (activator.TopLayer == activator);
            if(waitForLevelUp)
            {
                yield return new WaitForSeconds(WAIT_BEFORE_LEVEL_UP_POPUP_TIME);
                // The top layer is checked again after the pause. If another layer took over, the
                // flag is set at once and Update later opens the dialog.
                if(activator.TopLayer == activator)
                {
                    popupService.ShowDialog(
                            "LEVEL_UP_FADER",
                            delegate (LayerActivator activator)
                            {
                                SetLevelUpPopupShown();
                                // Outside a finished onboarding, accepting the level-up moves
                                // onboarding to its LevelUp step.
                                if(onboardingService.GetCurrentStep() != OnboardingStep.Finish)
                                {
                                    onboardingService.SetStep(OnboardingStep.LevelUp);
                                }

                                waitForLevelUp = false;
                            },
                            "ANY",
                             true,
                             true);
                }
                else
                {
                    scoreAnimationsCompleted = true;
                    yield break;
                }
            }

            // Holds the coroutine until the dialog callback clears the flag, so
            // scoreAnimationsCompleted stays false and Update does not request a second dialog
            // meanwhile.
            while(waitForLevelUp)
            {
                yield return null;
            }

            scoreAnimationsCompleted = true;
        }

        /// <summary>
        /// Spawns one sprite per kiss, but only up to the kisses still missing for the next level.
        /// For example, with 100 needed, 90 saved and 25 earned, 10 sprites fly and the bar gains
        /// 10, while the label still shows "+25".
        /// </summary>
        private IEnumerator AnimateKissesToBottom(int kissesToAdd)
        {
            int kissesToAnimate = Mathf.Min(kissesToAdd, progressionService.GetTotalKissesRequiredForNextLevel() - progressionService.LastSavedProgressAmount);
            // Counts flights still in progress. Each arrival callback lowers it, so the loop below
            // waits for the last kiss to land before the label appears.
            int kissesTravelling = kissesToAnimate;
            while(kissesToAnimate > 0)
            {
                kissesToAnimate--;
                GameObject kissGO = Object.Instantiate(kissPrefab, kissParent);
                kissGO.transform.Reset();
                kissGO.transform.position = kissOrigin.position;
                // Each arrival adds exactly one kiss through SetKissProgress, so the bar grows one
                // step per landing, not per spawn.
                StartCoroutine(AnimateKissToBottom(kissGO, kissTarget, delegate
                {
                    kissesTravelling--;
                    SetKissProgress(1);
                }));

                yield return new WaitForSeconds(KISS_SPAWN_DELAY);
            }

            while(kissesTravelling > 0)
            {
                yield return null;
            }

            bottomKissesAddedText.SetData("+" + kissesToAdd);
            bottomKissesAddedTextElement.gameObject.SetActive(true);
            kissesAddedAnimator.SetBool("animate", true);
        }

        private IEnumerator AnimateKissToBottom(GameObject kissGO, Transform target, Action onCompleteCallback)
        {
            Vector3 startPosition = kissGO.transform.position;
            float progress = 0;
            // Vector3.Lerp clamps its factor to 1, so once progress passes 1 the kiss lands
            // exactly on the target and Vector3's approximate equality ends the loop. The target
            // is read on every tick, so a moving target is followed.
            while(kissGO.transform.position != target.position)
            {
                kissGO.transform.position = Vector3.Lerp(startPosition, target.position, progress);
                progress += KISS_TRAVEL_UPDATE_FREQUENCY / KISS_TRAVEL_TIME;

                yield return new WaitForSeconds(KISS_TRAVEL_UPDATE_FREQUENCY);
            }

            Object.Destroy(kissGO);
            onCompleteCallback();
        }

        /// <summary>
        /// Shows startAmount, then steps through startAmount + 1 up to startAmount + amount,
        /// optionally with a "+" prefix. An amount of 0 or less shows only the start value, with no
        /// wait.
        /// </summary>
        private IEnumerator IncreaseGradually(UIElementTextSetting textElement, int startAmount, int amount, bool addPlus = false)
        {
            if(addPlus)
            {
                textElement.SetData("+" + startAmount);
            }
            else
            {
                textElement.SetData(startAmount.ToString());
            }

            // Initial time to wait before increasing the value
            float waitingTime = 0;
            if(amount > 0)
            {
                // The first pause shrinks as the amount grows. For example, 10 steps wait 0.05 s
                // and 100 steps wait 0.005 s. The same value is then passed to Easing.EaseInQuart
                // for every later step.
                waitingTime = 0.5f / amount;
                yield return new WaitForSeconds(waitingTime);
            }

            float timerProgress = 0;
            float currentWaitTime = 0;
            for(int i = 1; i <= amount; i++)
            {
                if(addPlus)
                {
                    textElement.SetData("+" + (startAmount + i));
                }
                else
                {
                    textElement.SetData((startAmount + i).ToString());
                }

                currentWaitTime = Easing.EaseInQuart(waitingTime, 0, timerProgress);
                // The easing input grows by 0.1 per counted value, while its other two arguments
                // stay at waitingTime and 0.
                timerProgress += KISS_SPAWN_DELAY;

                yield return new WaitForSeconds(currentWaitTime);
            }
        }

        /// <summary>
        /// Lerps the slot color by the Timer's progress once per frame, then writes the end color,
        /// so the slot finishes exactly at toColor even when the last frame lands short of it.
        /// </summary>
        private IEnumerator TransitionColor(Slot slot, Color fromColor, Color toColor)
        {
            float waitTime = 1;
            Timer timer = new Timer(waitTime);
            while(timer)
            {
                yield return null;
                slot.SetColor(Color.Lerp(fromColor, toColor, timer.progress));
            }

            slot.SetColor(toColor);
        }

        /// <summary>
        /// Shows the all-time kiss total when there is no ranked entry, that is, when logged out,
        /// before onboarding finishes, or when the fetch fails or returns rank -1.
        /// </summary>
        private void SetKissesForOfflineLeaderboardElement()
        {
            greatestKisserNoScoresElement.gameObject.SetActive(true);
            greatestKisserScoreTextNoScoreText.SetData(((int)statLogger.GetTotalForStatsOfType("TotalKissesReceived")).ToString());
        }
    }
}
