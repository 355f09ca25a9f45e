/*
 * Drives one tournament card in an overview list. Initialize stores the tournament, its timed
 * leaderboard and a TYPE, and fetches services from the global locator. It then hides every
 * optional child and switches on the type to show the lock overlay, objective, reward preview or
 * rank. Active entries with a paid entry fee, and completed entries, ask the score service for the
 * player's score, and the asynchronous reply fills the rank banners or shows connect, failure or
 * reward-preview states. Update refreshes the countdown texts, and a click goes through the
 * services to a navigation event sent on the registered communication channel.
 */
using Sticky.Utils;
using Sticky.Utils.Downloads;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Injection;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using WeaveUI;

namespace Game
{
    public class TournamentOverviewEntryV4 : MonoBehaviour, ICommunicant 
    {
        /// <summary>
        /// Selects which layout Initialize builds and what a click does; only Initialize sets it.
        /// </summary>
        public enum TYPE
        {
            ACTIVE,
            COMPLETED,
            FUTURE,
        }

        private Tournament tournament;
        private TimedLeaderboardConfigData leaderboard;
        private TYPE currentType;

        public Tournament Tournament
        {
            get { return tournament; }
        }
        public TimedLeaderboardConfigData Leaderboard
        {
            get { return leaderboard; }
        }
        public TYPE CurrentType 
        {
            get { return currentType; }
        }

        [SerializeField] private CanvasGroup buttonCanvasGroup;
        [SerializeField] private GameObject lockedRoot;

        [SerializeField] private TournamentOverviewLeaderboardElement leaderboardElement;
        [SerializeField] private GameObject leaderboardElementGO;
        [SerializeField] private TournamentOverviewRewardElement rewardElement;
        [SerializeField] private GameObject rewardElementGO;

        [SerializeField] private GameObject connectElement;
        [SerializeField] private GameObject loadingElement;
        [SerializeField] private GameObject failedElement;
        [SerializeField] private GameObject completedElement;

        [SerializeField] private GameObject timeGO;
        [SerializeField] private UIElement slotLockedElement;
        /// <summary>
        /// Each of these text properties looks the setting up on its UIElement on every access
        /// rather than caching it.
        /// </summary>
        private UIElementTextSetting slotLockedText { get { return slotLockedElement.Get<UIElementTextSetting>(); } }
        [SerializeField] private UIElement tournamentTitleTextElement;
        private UIElementTextSetting tournamentTitleText { get { return tournamentTitleTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField] private UIElement tournamentObjectiveTextElement;
        private UIElementTextSetting tournamentObjectiveText { get { return tournamentObjectiveTextElement.Get<UIElementTextSetting>(); } }
        [SerializeField] private UIElement timeLeftTextElement;
        private UIElementTextSetting timeLeftText { get { return timeLeftTextElement.Get<UIElementTextSetting>(); } }

        [SerializeField] private RankBannerView rankBannerView;
        [SerializeField] private RankBannerView completedBannerView;
        [SerializeField] private GameObject completedBannerLoader;
        [SerializeField] private GameObject objectiveElement;
        [SerializeField] private Image objectiveIcon;

        [SerializeField] private StickyButton button;

        [SerializeField] private SerializedString tourneyUpSell;
        
        [SerializeField] private Image paper;
        [SerializeField] private Color paperCompletedColor;

        [Header("Upcoming")]
        [SerializeField] private GameObject StartInRoot;
        [SerializeField] private UIElement startInElement;
        UIElementTextSetting startInTimeText { get { return startInElement.Get<UIElementTextSetting>(); } }

        /// <summary>
        /// Service fields are filled by Initialize from the global service locator, so they are
        /// null until it runs.
        /// </summary>
        private AvatarImageDownloadService avatarIconService;

        private CurrentObjectiveService currentObjectiveService;
        /// <summary>
        /// Set only through RegisterCommunicationChannel; clicks invoke events on it, so it has to
        /// be registered before the button is pressed.
        /// </summary>
        private IEventDispatcher communicationChannel;
        private ScoreService scoreService;
        private LocalizationLibrary localizationLibrary;
        private TournamentHelper tournamentHelper;
        private TournamentEndedDataService tournamentEndedDataService;
        private IRewardService rewardService;
        private PreTournamentService preTournamentService;

        protected void Update()
        {
            // Refreshes the countdown texts on every fifteenth frame (frames 15, 30, 45 and so on)
            // rather than every frame; both texts are rewritten whatever the entry type.
            if (Time.frameCount % 15 == 0)
            {
                SetTime();
            }
        }

        /// <summary>
        /// Must run before the entry is used, since it sets the tournament, leaderboard and type
        /// that Update, AttemptSetRank and clicks read.
        /// </summary>
        public void Initialize(Tournament tournament, TimedLeaderboardConfigData leaderboard, ObjectiveConfigData objectiveConfig, GameTournamentConfigData tournamentConfig, TYPE type)
        {
            this.tournament = tournament;
            this.leaderboard = leaderboard;
            this.currentType = type;

            avatarIconService = GlobalServiceLocator.Instance.Get<AvatarImageDownloadService>();
            currentObjectiveService = GlobalServiceLocator.Instance.Get<CurrentObjectiveService>();
            scoreService = GlobalServiceLocator.Instance.Get<ScoreService>();
            localizationLibrary = GlobalServiceLocator.Instance.Get<LocalizationLibrary>();
            tournamentHelper = GlobalServiceLocator.Instance.Get<TournamentHelper>();
            tournamentEndedDataService = GlobalServiceLocator.Instance.Get<TournamentEndedDataService>();
            rewardService = GlobalServiceLocator.Instance.Get<IRewardService>();
            preTournamentService = GlobalServiceLocator.Instance.Get<PreTournamentService>();

            // Lock state and required level are computed once here; the level text is filled even
            // for unlocked slots, where the lock overlay simply stays hidden.
            bool isUnlocked = tournamentHelper.CheckIsSlotUnlocked(tournament);
            int requiredLevel = tournamentHelper.GetLevelRequiredToUnlockTourneySlot(tournament);

            slotLockedText.SetVariable("level", requiredLevel.ToString());

            // Everything optional starts hidden and non-interactive, so each case below only turns
            // on the parts its type uses.
            lockedRoot.SetActive(false);
            buttonCanvasGroup.interactable = false;
            rankBannerView.gameObject.SetActive(false);
            objectiveIcon.gameObject.SetActive(false);
            timeGO.SetActive(false);
            objectiveElement.SetActive(false);
            StartInRoot.gameObject.SetActive(false);
            completedElement.SetActive(false);
            leaderboardElementGO.SetActive(false);
            rewardElementGO.SetActive(false);
            connectElement.SetActive(false);
            loadingElement.SetActive(false);
            failedElement.SetActive(false);

            button.onClick.AddListener(OnTournamentEntryClickedEvent);

            // Fills the countdown texts at once, so they are correct before the first
            // fifteenth-frame refresh in Update.
            SetTime();

            // Title and objective text come from the configs with the tournament metadata applied;
            // the icon sprite is set even when the icon stays hidden.
            tournamentTitleText.SetData(tournamentConfig.GetUpdatedTitle(tournament.MetaData));
            objectiveIcon.sprite = tournamentConfig.Image;
            tournamentObjectiveText.SetData(objectiveConfig.GetUpdatedDescription(tournament.MetaData));


            switch (currentType)
            {
                case TYPE.ACTIVE:
                    // An active entry on a locked slot shows the lock overlay and cannot be
                    // clicked; the objective element is shown either way.
                    lockedRoot.SetActive(!isUnlocked);
                    buttonCanvasGroup.interactable = isUnlocked;
                    rankBannerView.gameObject.SetActive(isUnlocked);
                    objectiveIcon.gameObject.SetActive(isUnlocked);
                    objectiveElement.SetActive(true);
                    timeGO.SetActive(isUnlocked);

                    // A paid entry fetches the live rank; otherwise the rank banner shows the
                    // upsell text and the rewards preview the first-place prize.
                    if (leaderboard.EntryFeePaid)
                    {
                        AttemptSetRank();
                    }
                    else
                    {
                        rankBannerView.SetData(tourneyUpSell);
                        rewardElementGO.SetActive(true);
                        // Previews the rank-1 reward with the best possible score: 0 when lower
                        // scores win, int.MaxValue when higher scores win.
                        rewardElement.SetFromRankScore(1, !leaderboard.HigherIsBetter ? 0 : int.MaxValue, leaderboard);
                    }
                    break;
                case TYPE.COMPLETED:
                    // Completed entries stay clickable whatever the slot lock state, take the
                    // completed paper tint and always request the final rank.
                    buttonCanvasGroup.interactable = true;
                    completedElement.SetActive(true);
                    paper.color = paperCompletedColor;
                    AttemptSetRank();
                    break;
                case TYPE.FUTURE:
                    // Upcoming entries show the start countdown and first-place rewards in place
                    // of the objective and rank banner.
                    lockedRoot.SetActive(!isUnlocked);
                    buttonCanvasGroup.interactable = isUnlocked;
                    objectiveIcon.gameObject.SetActive(isUnlocked);
                    objectiveElement.SetActive(false);
                    StartInRoot.SetActive(true);
                    rewardElementGO.SetActive(true);
                    rewardElement.SetFromRankScore(1, !leaderboard.HigherIsBetter ? 0 : int.MaxValue, leaderboard);
                    break;
            }
        }

        /// <summary>
        /// Supplies the dispatcher that OnTournamentEntryClickedEvent invokes.
        /// </summary>
        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        /// <summary>
        /// Shows loading placeholders, then requests the player's score for this leaderboard; only
        /// ACTIVE and COMPLETED entries call it, and the callback branches on the type.
        /// </summary>
        private void AttemptSetRank()
        {
            completedBannerView.SetFromString(string.Empty);
            completedBannerLoader.SetActive(true);
            rankBannerView.gameObject.SetActive(false);
            leaderboardElementGO.SetActive(false);
            loadingElement.SetActive(true);

            scoreService.GetScores(Leaderboard.LeaderboardID, (success, error, score) => {
                // Unity's overloaded bool check is false once this component is destroyed, so a
                // reply that arrives after the card is gone leaves the UI untouched.
                if (!this)
                {
                    return;
                }
                loadingElement.gameObject.SetActive(false);
                completedBannerLoader.SetActive(false);
                if (!success)
                {
                    // On failure the completed banner shows a question mark; only active entries
                    // go on to show a connect or failure prompt.
                    completedBannerView.SetFromString("?");
                    
                    if (currentType != TYPE.ACTIVE)
                    {
                        return;
                    }

                    // Login and connectivity errors ask the player to connect, and any other error
                    // shows the failure element; a failure with a null error shows neither.
                    if ((error != null && error.ErrorType == "NOT_LOGGED_IN") || (error != null && error.ErrorType == "NO_INTERNET_CONNECTION"))
                    {
                        connectElement.SetActive(true);
                    }
                    else if (error != null)
                    {
                        failedElement.SetActive(true);
                    }
                    return;
                }
                // A missing score or a rank of -1 means no placed score: the banner shows a
                // question mark, and active entries fall back to the first-place reward preview.
                if (score == null || score.Rank == -1)
                {
                    completedBannerView.SetFromString("?");
                    if (currentType == TYPE.COMPLETED)
                    {
                        return;
                    }
                    rewardElementGO.SetActive(true);
                    rewardElement.SetFromRankScore(1, !leaderboard.HigherIsBetter ? 0 : int.MaxValue, leaderboard);

                    return;
                }

                // With a real rank the completed banner shows it, and only active entries also
                // reveal the rank banner and the player's leaderboard row.
                completedBannerView.SetFromRank(score.Rank);

                if (currentType != TYPE.ACTIVE)
                {
                    return;
                }

                rankBannerView.gameObject.SetActive(true);
                leaderboardElementGO.SetActive(true);

                rankBannerView.SetFromScore(score.UserScore);
                leaderboardElement.SetFromScore(score.UserScore, tournament, tournamentHelper, leaderboard, avatarIconService);
            });
        }

        /// <summary>
        /// Writes both the time left and the time before start on each call; the one whose root is
        /// hidden is still updated.
        /// </summary>
        private void SetTime()
        {
            timeLeftText.SetData(localizationLibrary.GetLocalizedShortTimeSpan(Leaderboard.GetTimeSpanLeft()));
            startInTimeText.SetData(localizationLibrary.GetLocalizedShortTimeSpan(Leaderboard.GetTimeSpawnLeftBeforeStarting()));
        }

        private void OnTournamentEntryClickedEvent()
        {
            // Completed entries hand the cached leaderboard reward to the ended-data service
            // before asking for the completed screen, and they skip the info event.
            if (currentType == TYPE.COMPLETED)
            {
                GoToTourneyCompletedEvent completedEvent = new GoToTourneyCompletedEvent();
                tournamentEndedDataService.AttemptSetRewardClaimData(rewardService.GetCachedLeaderboardReward(Leaderboard.LeaderboardID));
                communicationChannel.Invoke(completedEvent);
                return;
            }
            else if (currentType == TYPE.FUTURE)
            {
                // Upcoming entries rebuild their tournament and objective configs from the config
                // libraries by ID and pass them to the pre-tournament service.
                GameTournamentConfigData tournamentConfig = new GameTournamentConfigData(GlobalServiceLocator.Instance.Get<ConfigDataTournaments>().GetConfig(Tournament.TournamentConfigID));
                ObjectiveConfigData objectiveConfig = GlobalServiceLocator.Instance.Get<ConfigDataObjectives>().GetConfig(Tournament.GetObjective());
                preTournamentService.SetTournament(Tournament, Leaderboard, objectiveConfig, tournamentConfig);
            }
            else
            {
                // Active entries set the current objective instead; both paths then open the
                // tournament info screen.
                currentObjectiveService.SetObjective(Tournament, Leaderboard);
            }

            GoToTourneyInfoEvent infoEvent = new GoToTourneyInfoEvent();
            communicationChannel.Invoke(infoEvent);
        }
    }
}
