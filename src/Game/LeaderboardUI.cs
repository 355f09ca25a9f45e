/*
 * Shows one leaderboard with a friends/global tab pair, switching among six mutually exclusive
 * panels: loading, list, no scores, offline, error and login. Awake caches services and wires the
 * tabs, the buttons and the login event. OnEnable and each trigger (tab switch, retry, successful
 * login) go through GetThenShowScores, which clears old rows, shows loading and asks ScoreService
 * for scores. Its callback picks the panel from the result, and on success ShowScores builds the
 * rows. The friendsOnly field selects the list, and two flags record which list has already been
 * fetched once with the cache bypassed.
 */
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class LeaderboardUI : MonoBehaviour
    {
        [SerializeField]
        protected string _leaderboardID;

        [SerializeField]
        protected GameObject leaderboardRoot;

        [SerializeField]
        protected GameObject loadingRoot;

        [SerializeField]
        protected GameObject noScoresRoot;

        [SerializeField]
        protected GameObject goOnlineRoot;

        [SerializeField]
        protected GameObject somethingWentWrongRoot;

        [SerializeField]
        protected GameObject loginRoot;

        [SerializeField]
        protected UIElement friendsButtonElement;

        [SerializeField]
        protected UIElement globalButtonElement;

        [SerializeField]
        protected UIElement retryButtonElement;

        [SerializeField]
        protected UIElement loginButtonElement;

        [SerializeField]
        protected Transform scoreRoot;

        [SerializeField]
        protected GameObject scorePrefab;

        [SerializeField]
        protected GameObject dividerPrefab;

        /// <summary>
        /// Upper bound on rows in the top section; a user whose Rank is at or beyond it gets the
        /// condensed layout in ShowScores.
        /// </summary>
        [SerializeField]
        protected int maxScores = 6;

        [SerializeField]
        protected ToggleGroup toggleGroup;

        /// <summary>
        /// The tab and button accessors resolve the component from the UIElement on every read
        /// rather than caching it.
        /// </summary>
        private StickyToggle friendsButton
        {
            get
            {
                return friendsButtonElement.Get<StickyToggle>(null);
            }
        }

        private StickyToggle globalButton
        {
            get
            {
                return globalButtonElement.Get<StickyToggle>(null);
            }
        }

        private StickyButton retryButton
        {
            get
            {
                return retryButtonElement.Get<StickyButton>(null);
            }
        }

        private StickyButton loginButton
        {
            get
            {
                return loginButtonElement.Get<StickyButton>(null);
            }
        }

        protected virtual string leaderboardID
        {
            get
            {
                return _leaderboardID;
            }
        }

        private ScoreService scoreService;
        private ErrorPopupService errorPopupService;
        /// <summary>
        /// False selects the global tab, so the first enable shows global scores.
        /// </summary>
        private bool friendsOnly = false;
        /// <summary>
        /// Not assigned in this class; it is only passed on to each LeaderboardBar.
        /// </summary>
        protected bool timeIsScore;

        /// <summary>
        /// Set once a fetch of that list succeeds with ignoreCache on; until then GetThenShowScores
        /// forces ignoreCache for that list.
        /// </summary>
        private bool globalScoresRetrieved;
        private bool friendScoresRetrieved;

        /// <summary>
        /// All panels start hidden; OnEnable, which Unity runs after Awake, then shows loading. The
        /// LoggedInEvent subscription is removed only in OnDestroy, so a successful login refreshes
        /// the list even while this object is disabled.
        /// </summary>
        protected virtual void Awake()
        {
            leaderboardRoot.SetActive(false);
            loadingRoot.SetActive(false);
            noScoresRoot.SetActive(false);
            goOnlineRoot.SetActive(false);
            somethingWentWrongRoot.SetActive(false);
            loginRoot.SetActive(false);

            scoreService = GlobalServiceLocator.Instance.Get<ScoreService>();
            errorPopupService = GlobalServiceLocator.Instance.Get<ErrorPopupService>();

            // Toggle
            globalButton.DisableInteraction();
            globalButton.EnableInteraction();

            friendsButton.DisableInteraction();
            friendsButton.EnableInteraction();

            friendsButton.group = toggleGroup;
            friendsButton.onValueChanged.AddListener(OnFriendsButtonClickedEvent);

            globalButton.group = toggleGroup;
            globalButton.onValueChanged.AddListener(OnGlobalButtonClickedEvent);

            // Buttons
            retryButton.onClick.AddListener(OnRetryButtonClickedEvent);
            loginButton.onClick.AddListener(OnLoginButtonClickedEvent);

            scoreService.LoginService.LoggedInEvent += OnLoggedInEvent;
        }

        /// <summary>
        /// Each frame the selected tab is made non-interactable and the other interactable, so a
        /// tab can't be pressed twice; the login button is greyed out while a login is in progress.
        /// </summary>
        protected void Update()
        {
            friendsButton.interactable = !friendsOnly;
            globalButton.interactable = friendsOnly;
            loginButton.interactable = !scoreService.LoginService.IsLoggingIn;
        }

        protected void OnEnable()
        {
            GetThenShowScores();
        }

        protected void OnDestroy()
        {
            scoreService.LoginService.LoggedInEvent -= OnLoggedInEvent;
        }

        /// <summary>
        /// Reacts to any successful login, silent or not; failures are not handled here.
        /// </summary>
        private void OnLoggedInEvent(bool success, bool wasSilentLogin, global::Sticky.Utils.ErrorHandling.Error error, IAuthenticationData authenticationData)
        {
            if (success)
                GetThenShowScores();
        }

        private void OnRetryButtonClickedEvent()
        {
            GetThenShowScores();
        }

        private void OnLoginButtonClickedEvent()
        {
            scoreService.LoginService.Login(LoginCallbackHandler);
        }

        /// <summary>
        /// On failure the error dialog is shown, and if the dialog reports the error resolved the
        /// login starts again, which can repeat for as long as logins fail and get resolved.
        /// </summary>
        private void LoginCallbackHandler(bool success, bool wasSilentLogin, Error error, IAuthenticationData authenticationData)
        {
            if (success)
            {
            }
            else
            {
                errorPopupService.ShowErrorDialog(error, (errorResolved, activator) => { if (errorResolved) OnLoginButtonClickedEvent(); }, "ANY");
            }
        }

        /// <summary>
        /// Only the switch to on matters, since the toggle group also reports false for the tab
        /// being turned off; the friendsOnly check stops a second fetch when the same tab is
        /// selected again.
        /// </summary>
        private void OnFriendsButtonClickedEvent(bool value)
        {
            if (value)
            {
                if (friendsOnly == false)
                {
                    friendsOnly = true;
                    GetThenShowScores();
                }
            }
        }

        private void OnGlobalButtonClickedEvent(bool value)
        {
            if (value == true)
            {
                if (friendsOnly == true)
                {
                    friendsOnly = false;
                    GetThenShowScores();
                }
            }
        }

        private void OnRefreshButtonClickedEvent()
        {
            GetThenShowScores(true);
        }

        private void GetThenShowScores(bool ignoreCache = false)
        {
            // Unity's bool conversion is false for a destroyed component, so a call arriving after
            // destruction does nothing.
            if (!this)
                return;

            // The first request for the selected list always bypasses the cache. For example,
            // starting on global, the first open sends ignoreCache true, and later retries send
            // false unless the caller passed true.
            if (friendsOnly && !friendScoresRetrieved || !friendsOnly && !globalScoresRetrieved)
                ignoreCache = true;

            HideContent();
            loadingRoot.SetActive(true);
            // Old rows are destroyed from scoreRoot, where ShowScores parents new rows.
            foreach (GameObject child in scoreRoot.gameObject.GetChildren())
                Destroy(child);

            // Runs when ScoreService answers; it captures ignoreCache but reads the friendsOnly
            // field at that moment, not at request time.
            ScoreService.GetScoreHandler getScoreHandler = (success, error, score) =>
            {
                if (!success)
                {
                    HideContent();
                    // A failure with no error object leaves every panel hidden, including loading.
                    if (error != null)
                    {
                        // Login-required and offline errors get their own panels; any other error
                        // type falls through to the generic one.
                        if (error.ErrorType == "NOT_LOGGED_IN")
                            loginRoot.SetActive(true);
                        else if (error.ErrorType == "NO_INTERNET_CONNECTION")
                            goOnlineRoot.SetActive(true);
                        else
                            somethingWentWrongRoot.SetActive(true);
                    }
                }
                else
                {
                    // Only a success that bypassed the cache marks the current list as retrieved,
                    // and |= never clears a flag.
                    if (ignoreCache)
                    {
                        friendScoresRetrieved |= friendsOnly;
                        globalScoresRetrieved |= !friendsOnly;
                    }

                    // A null or empty score array counts as no scores even if UserScore is set.
                    if (score.Scores == null || score.Scores.Length == 0)
                    {
                        HideContent();
                        noScoresRoot.SetActive(true);
                    }
                    else
                    {
                        HideContent();
                        ShowScores(score);
                        leaderboardRoot.SetActive(true);
                    }
                }
            };

            scoreService.GetScores(leaderboardID, getScoreHandler, includeRank: true, includeUserData: true, friendsOnly: friendsOnly, ignoreCache: ignoreCache);
        }

        private void ShowScores(HighscoreData scoreData)
        {
            // The condensed layout shows the top rows, a divider, one row from BetterThanYou, then
            // the user. With maxScores 6, rank 9 and 10 scores give 3 top rows plus the divider
            // and two rows; rank 2 with 10 scores gives 6 rows and no divider.
            bool divider = scoreData.UserScore != null && scoreData.UserScore.Rank >= maxScores;
            // With the divider the top section is cut to 3 rows, or fewer if fewer came back; the
            // clamp then caps the plain layout at maxScores.
            int scoreCount = divider && scoreData.Scores.Length >= 3 ? 3 : scoreData.Scores.Length;
            scoreCount = Mathf.Clamp(scoreCount, 0, maxScores);

            for (int i = 0; i < scoreCount; ++i)
            {
                UserScore score = scoreData.Scores[i];
                GameObject scoreBar = GameObject.Instantiate(scorePrefab);
                scoreBar.transform.SetParent(scoreRoot.transform);
                scoreBar.transform.Reset();
                scoreBar.GetComponent<LeaderboardBar>().Initialize(score, timeIsScore);
            }

            if (divider)
            {
                GameObject dividerSeparator = GameObject.Instantiate(dividerPrefab);
                dividerSeparator.transform.SetParent(scoreRoot.transform);
                dividerSeparator.transform.Reset();

                // Uses the last entry of BetterThanYou as the row shown between the divider and
                // the user's own row.
                UserScore above = scoreData.BetterThanYou[scoreData.BetterThanYou.Length - 1];
                GameObject aboveScoreGO = GameObject.Instantiate(scorePrefab);
                aboveScoreGO.transform.SetParent(scoreRoot.transform);
                aboveScoreGO.transform.Reset();
                aboveScoreGO.GetComponent<LeaderboardBar>().Initialize(above, timeIsScore);

                UserScore user = scoreData.UserScore;
                GameObject userScoreGO = GameObject.Instantiate(scorePrefab);
                userScoreGO.transform.SetParent(scoreRoot.transform);
                userScoreGO.transform.Reset();
                userScoreGO.GetComponent<LeaderboardBar>().Initialize(user, timeIsScore);
            }
        }

        /// <summary>
        /// Null-checked so it still runs when a panel reference is unassigned or already destroyed,
        /// which Unity's == null also reports.
        /// </summary>
        private void HideContent()
        {
            if (leaderboardRoot != null)
                leaderboardRoot.SetActive(false);

            if (loadingRoot != null)
                loadingRoot.SetActive(false);

            if (noScoresRoot != null)
                noScoresRoot.SetActive(false);

            if (goOnlineRoot != null)
                goOnlineRoot.SetActive(false);

            if (somethingWentWrongRoot != null)
                somethingWentWrongRoot.SetActive(false);

            if (loginRoot != null)
                loginRoot.SetActive(false);
        }
    }
}
