/*
 * Shows a leaderboard as a list of ranked rows: the top entries, plus the logged-in player's row
 * with a few neighbours above and below. LoadScores can start two requests to the score service,
 * one for the top list and one for the player's own position, and both callbacks share one
 * SharedLeaderboardScopeVariables object. Whichever callback finishes last renders through
 * SetRetrievedScores, and only when neither request failed. SetScore inserts rows into contentRoot
 * in rank order, and CheckSpacer inserts spacers between non-adjacent ranks. Login, connection and
 * failure panels are shown instead of rows when a request or login fails, and their buttons
 * restart loading.
 */
using System;
using System.Collections.Generic;
using SLinq;
using Sticky.Utils;
using Sticky.Utils.Downloads;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using UnityEngine;

namespace Game
{
    public class LeaderboardListView : MonoBehaviour
    {
        /// <summary>
        /// The second argument is the friends-only flag; SetRetrievedScores always passes false.
        /// </summary>
        public delegate void LeaderboardShownHandler(string leaderboardID, bool friendsOnly);

        /// <summary>
        /// Starts as an empty lambda, so it can be raised without a null check even when nobody
        /// subscribed.
        /// </summary>
        public event LeaderboardShownHandler LeaderboardShownEvent =
            (leaderboardID, friendsOnly) => { };

        /// <summary>
        /// Created fresh on each LoadScores call and captured by both request callbacks, so a
        /// reload never mixes flags with an earlier, still-running load.
        /// </summary>
        private class SharedLeaderboardScopeVariables
        {
            /// <summary>
            /// Set from the login state when loading starts; when false, no own-score request is
            /// made and only the top list is waited for.
            /// </summary>
            public bool AttemptRetrievePlayerScore;

            /// <summary>
            /// The IsRetrieving flags tell a finishing callback whether the other request is still
            /// running; the Failed flags let it stop without drawing when the other one already
            /// failed.
            /// </summary>
            public bool IsRetrievingTopScore;
            public bool TopScoreRetrievalFailed;

            public bool IsRetrievingPlayerScore;
            public bool PlayerScoreRetrievalFailed;

            public HighscoreData RetrievedTopScore;
            public HighscoreData RetrievedPlayerScore;
        }

        public bool IsLoading => isLoading;

        public int GlobalPlayerRank => globalPlayerRank;

        public int GlobalPlayerScore => globalPlayerScore;

        private bool isLoading;

        [SerializeField]
        private RankBannerView rankBannerView;

        [SerializeField]
        private GameObject[] elementsToHideOnFailure;

        [SerializeField]
        private GameObject leaderboardElementPrefab;

        [SerializeField]
        private GameObject spacerPrefab;

        [SerializeField]
        protected GameObject loginElement;

        [SerializeField]
        private UIElement loginButtonElement;
        private StickyButton loginButton => loginButtonElement.Get<StickyButton>();

        [SerializeField]
        private GameObject connectElement;

        [SerializeField]
        private UIElement connectButtonElement;
        private StickyButton connectButton => connectButtonElement.Get<StickyButton>();

        [SerializeField]
        private GameObject failElement;

        [SerializeField]
        private UIElement failButtonElement;
        private StickyButton failButton => failButtonElement.Get<StickyButton>();

        [SerializeField]
        private GameObject globalScoresTitleTextGO;

        [SerializeField]
        private RectTransform contentRoot;

        [SerializeField]
        private GameObject scoresLoadingGO;

        [SerializeField]
        protected GameObject noScoresGO;

        protected AvatarImageDownloadService avatarIconService;
        private GameScoreService gameScoreService;
        protected ScoreService scoreService;

        private LeaderboardConfigData leaderboard;

        /// <summary>
        /// -1 means the player's row has not been shown yet; SetScore overwrites it when it renders
        /// the row marked as the player.
        /// </summary>
        private int globalPlayerRank = -1;
        private int globalPlayerScore = -1;

        private bool useSpacer = true;

        protected bool timeIsScore;

        /// <summary>
        /// Defaults until Initialize overwrites them: three rows in total, one better and one worse
        /// neighbour around the player.
        /// </summary>
        private int maxPlayersToShow = 3;
        private int betterPlayersToShow = 1;
        private int worsePlayersToShow = 1;

        private bool showScoresIfNotLoggedIn;

        /// <summary>
        /// When set, loading waits for GameScoreService to finish submitting a score before asking
        /// for the leaderboard.
        /// </summary>
        private bool waitForGameScoreServiceSubmitCompleted;
        /// <summary>
        /// When set, the own-score request is started from the top-score callback after a success,
        /// instead of in parallel with it.
        /// </summary>
        private bool retrieveOwnScoreOnlyAfterTopScoreSuccess;

        /// <summary>
        /// Every spawned row and spacer is kept here so RemoveScores and DestroySpacers can destroy
        /// them before the next load.
        /// </summary>
        private readonly List<GameObject> spacerGOs = new List<GameObject>();
        private readonly List<ScoreRewardElementV4> scoreRewardElements = new List<ScoreRewardElementV4>();

        /// <summary>
        /// Unsubscribes so a submit that finishes after this view is destroyed does not call back
        /// into it.
        /// </summary>
        private void OnDestroy()
        {
            if (gameScoreService != null)
            {
                gameScoreService.SubmitScoreCompletedEvent -= OnGameScoreSubmitCompletedEvent;
            }
        }

        /// <summary>
        /// Must be called before any loading, because it resolves the services that LoadScores and
        /// the button handlers use. It ends by loading scores right away. onlyShowFriendScores is
        /// accepted but not stored.
        /// </summary>
        public void Initialize(LeaderboardConfigData leaderboard, bool timeIsScore, int maxPlayersToShow = 3,
            int betterPlayersToShow = 1, int worsePlayersToShow = 1, bool useSpacer = true,
            bool showScoresIfNotLoggedIn = true, bool waitForGameScoreServiceSubmitCompleted = false,
            bool onlyShowFriendScores = false, bool retrieveOwnScoreOnlyAfterTopScoreSuccess = false)
        {
            // Only logs; the values are still applied. Example: max 3 with better 2 and worse 1
            // needs 4 rows, so this logs.
            if (maxPlayersToShow < betterPlayersToShow + worsePlayersToShow + 1)
            {
                Logger.LogError("[UI]", this,
                    "Amount of worse and better scores to show exceeds the max amount of allowed players to show.");
            }

            this.leaderboard = leaderboard;
            this.timeIsScore = timeIsScore;

            this.maxPlayersToShow = maxPlayersToShow;
            this.betterPlayersToShow = betterPlayersToShow;
            this.worsePlayersToShow = worsePlayersToShow;

            this.useSpacer = useSpacer;

            this.showScoresIfNotLoggedIn = showScoresIfNotLoggedIn;

            this.waitForGameScoreServiceSubmitCompleted = waitForGameScoreServiceSubmitCompleted;
            this.retrieveOwnScoreOnlyAfterTopScoreSuccess = retrieveOwnScoreOnlyAfterTopScoreSuccess;

            avatarIconService = GlobalServiceLocator.Instance.Get<AvatarImageDownloadService>();
            scoreService = GlobalServiceLocator.Instance.Get<ScoreService>();
            gameScoreService = GlobalServiceLocator.Instance.Get<GameScoreService>();

            // Removing before adding keeps a single listener per button when Initialize runs more
            // than once.
            loginButton.onClick.RemoveListener(OnLoginButtonClickedEvent);
            loginButton.onClick.AddListener(OnLoginButtonClickedEvent);

            connectButton.onClick.RemoveListener(OnConnectButtonClickedEvent);
            connectButton.onClick.AddListener(OnConnectButtonClickedEvent);

            failButton.onClick.RemoveListener(OnRetryButtonClickedEvent);
            failButton.onClick.AddListener(OnRetryButtonClickedEvent);

            // The banner stays hidden until SetScore renders the player's own row.
            if (rankBannerView != null)
            {
                rankBannerView.gameObject.SetActive(false);
            }

            UpdateView();
        }

        public void UpdateView()
        {
            LoadScores();
        }

        public void SetRankBannerToGlobalRank()
        {
            if (rankBannerView != null && globalPlayerRank != -1)
            {
                rankBannerView.SetFromRank(globalPlayerRank);
            }
        }

        public void Clear()
        {
            HideFeedback();

            RemoveScores();
        }

        /// <summary>
        /// Each call wipes existing rows and panels first. isLoading stays true on the early
        /// returns that wait for a submit or show the submit-failure panel; it is reset on the
        /// other paths.
        /// </summary>
        public void LoadScores()
        {
            isLoading = true;

            HideFeedback();

            HideElementsOnFailure(true);

            RemoveScores();

            // With showScoresIfNotLoggedIn off, a logged-out player only sees the login prompt and
            // no request is made.
            if (!scoreService.LoginService.IsLoggedIn && !showScoresIfNotLoggedIn)
            {
                loginElement.gameObject.SetActive(true);

                isLoading = false;

                return;
            }

            SetScoreLoading(true);

            // Submit not finished yet: subscribe and return with the loading indicator on;
            // OnGameScoreSubmitCompletedEvent calls LoadScores again when the submit completes.
            if (waitForGameScoreServiceSubmitCompleted && !gameScoreService.ScoreSubmitComplete)
            {
                // Unsubscribing first stops repeated LoadScores calls from stacking handlers on
                // the event.
                gameScoreService.SubmitScoreCompletedEvent -= OnGameScoreSubmitCompletedEvent;
                gameScoreService.SubmitScoreCompletedEvent += OnGameScoreSubmitCompletedEvent;

                return;
            }

            // The submit already finished and failed, so no leaderboard is requested.
            if (waitForGameScoreServiceSubmitCompleted && gameScoreService.ScoreSubmitComplete &&
                !gameScoreService.ScoreSubmittedSuccessfully)
            {
                HideFeedback();
                failElement.gameObject.SetActive(true);

                return;
            }

            SharedLeaderboardScopeVariables scopedVariables = new SharedLeaderboardScopeVariables();

            // The player's position is only requested when logged in; logged out, only the top
            // list is loaded.
            scopedVariables.IsRetrievingPlayerScore = scopedVariables.AttemptRetrievePlayerScore =
                scoreService.LoginService.IsLoggedIn;

            scopedVariables.IsRetrievingTopScore = true;

            scopedVariables.TopScoreRetrievalFailed = false;
            scopedVariables.PlayerScoreRetrievalFailed = false;

            scopedVariables.RetrievedTopScore = null;
            scopedVariables.RetrievedPlayerScore = null;


            // The last argument is the number of entries asked for, here maxPlayersToShow.
            scoreService.GetScores(leaderboard.LeaderboardID,
                delegate(bool success, Error error, HighscoreData score)
                {
                    // Unity's overloaded equality makes this false once the component is
                    // destroyed, so a late response does not touch destroyed UI.
                    if (!this)
                    {
                        return;
                    }

                    scopedVariables.IsRetrievingTopScore = false;
                    scopedVariables.TopScoreRetrievalFailed = !success;

                    // The own-score callback already failed and showed its feedback, so nothing is
                    // drawn here.
                    if (scopedVariables.PlayerScoreRetrievalFailed)
                    {
                        isLoading = false;

                        return;
                    }

                    if (success)
                    {
                        // An empty leaderboard shows the no-scores panel, but the row pass still
                        // runs.
                        if (score.Scores.Length == 0)
                        {
                            noScoresGO.SetActive(true);
                        }

                        scopedVariables.RetrievedTopScore = score;
                    }
                    else
                    {
                        // The error type decides which panel shows: the connection panel offers a
                        // retry, the login panel a login, and any other error the generic failure
                        // panel with its retry button.
                        if (error.ErrorType == "NO_INTERNET_CONNECTION")
                        {
                            HideFeedback();
                            connectElement.gameObject.SetActive(true);
                        }
                        else if (error.ErrorType == "NOT_LOGGED_IN")
                        {
                            HideFeedback();
                            loginElement.gameObject.SetActive(true);
                        }
                        else
                        {
                            HideFeedback();
                            failElement.gameObject.SetActive(true);
                        }
                    }

                    // In sequential mode the own-score request starts only here, after a top-list
                    // success. Otherwise this callback finishes the load when no own-score request
                    // is pending, or in sequential mode when the top list failed or the player is
                    // logged out.
                    if (success && scopedVariables.AttemptRetrievePlayerScore &&
                        retrieveOwnScoreOnlyAfterTopScoreSuccess)
                    {
                        GetOwnScore(scopedVariables);
                    }
                    else if (!scopedVariables.IsRetrievingPlayerScore || retrieveOwnScoreOnlyAfterTopScoreSuccess)
                    {
                        if (!scopedVariables.TopScoreRetrievalFailed && !scopedVariables.PlayerScoreRetrievalFailed)
                        {
                            SetRetrievedScores(scopedVariables.RetrievedTopScore,
                                scopedVariables.RetrievedPlayerScore);
                        }

                        SetScoreLoading(false);

                        isLoading = false;
                    }
                }, false, true, false, maxPlayersToShow);

            // In parallel mode, when logged in, the own-score request starts right after the
            // top-list request, without waiting for its result.
            if (!scopedVariables.AttemptRetrievePlayerScore || retrieveOwnScoreOnlyAfterTopScoreSuccess)
            {
                return;
            }

            GetOwnScore(scopedVariables);
        }

        /// <summary>
        /// Starts a login through the score service's login service. On success it reloads the
        /// scores; on failure it shows a panel chosen by the error type. callback is only invoked
        /// on the failure path.
        /// </summary>
        public void PerformLogin(Action<bool> callback = null)
        {
            // Disabled so the player cannot start a second login while one is running.
            loginButton.interactable = false;

            scoreService.LoginService.Login(delegate(bool success, bool wasSilentLogin, RequestError error,
                IAuthenticationData authenticationData)
            {
                if (!this)
                {
                    return;
                }

                loginButton.interactable = true;

                if (success)
                {
                    HideFeedback();

                    RemoveScores();

                    LoadScores();
                }
                else
                {
                    // A cancelled login leaves the login prompt visible so the player can try
                    // again.
                    if (error.ErrorType == "USER_CANCELLED")
                    {
                        loginElement.gameObject.SetActive(true);
                    }
                    else if (error.ErrorType == "NO_INTERNET_CONNECTION")
                    {
                        loginElement.gameObject.SetActive(false);
                        connectElement.gameObject.SetActive(true);
                    }
                    else
                    {
                        loginElement.gameObject.SetActive(false);
                        failElement.gameObject.SetActive(true);
                    }

                    if (callback != null)
                    {
                        callback(success);
                    }
                }
            });
        }

        /// <summary>
        /// Requests the leaderboard around the player and, when it returns, either stores the
        /// result or shows an error. Whichever of this callback and the top-list callback sees the
        /// other finished renders the rows.
        /// </summary>
        private void GetOwnScore(SharedLeaderboardScopeVariables scopedVariables)
        {
            // The count asked for is the larger of betterPlayersToShow and worsePlayersToShow;
            // with better 1 and worse 2 it asks for 2.
            scoreService.GetScores(leaderboard.LeaderboardID,
                delegate(bool success, Error error, HighscoreData score)
                {
                    if (!this)
                    {
                        return;
                    }

                    scopedVariables.IsRetrievingPlayerScore = false;
                    scopedVariables.PlayerScoreRetrievalFailed = !success;

                    // The top-list callback already failed and chose a panel, so nothing is drawn
                    // here.
                    if (scopedVariables.TopScoreRetrievalFailed)
                    {
                        isLoading = false;

                        return;
                    }

                    // A success without a UserScore leaves RetrievedPlayerScore null, so
                    // SetRetrievedScores draws only the top list.
                    if (success && score.UserScore != null)
                    {
                        scopedVariables.RetrievedPlayerScore = score;
                    }

                    // Clears any rows and panels before showing the panel for this error.
                    if (!success)
                    {
                        HideFeedback();

                        RemoveScores();

                        if (error.ErrorType == "NOT_LOGGED_IN")
                        {
                            loginElement.gameObject.SetActive(true);
                        }
                        else if (error.ErrorType == "NO_INTERNET_CONNECTION")
                        {
                            connectElement.gameObject.SetActive(true);
                        }
                        else
                        {
                            failElement.gameObject.SetActive(true);
                        }
                    }

                    // Still false while the top list is loading in parallel mode; that callback
                    // then finishes the load.
                    if (!scopedVariables.IsRetrievingTopScore)
                    {
                        if (!scopedVariables.TopScoreRetrievalFailed && !scopedVariables.PlayerScoreRetrievalFailed)
                        {
                            SetRetrievedScores(scopedVariables.RetrievedTopScore, scopedVariables.RetrievedPlayerScore);
                        }

                        SetScoreLoading(false);

                        isLoading = false;
                    }
                }, true, true, false, betterPlayersToShow <= worsePlayersToShow ? worsePlayersToShow : betterPlayersToShow);
        }

        /// <summary>
        /// Raised by GameScoreService after the load waited for a submit; on failure the failure
        /// panel is shown and no request is made.
        /// </summary>
        private void OnGameScoreSubmitCompletedEvent(bool success)
        {
            if (success)
            {
                LoadScores();
            }
            else
            {
                HideFeedback();
                failElement.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// LoadScores calls this with true so these objects stay hidden until a successful render
        /// calls it with false.
        /// </summary>
        private void HideElementsOnFailure(bool hide)
        {
            foreach (GameObject elementToHideOnFailure in elementsToHideOnFailure)
            {
                elementToHideOnFailure.SetActive(!hide);
            }
        }

        /// <summary>
        /// Adds the player's row and neighbours first, then fills from the top list up to
        /// maxPlayersToShow rows. SetScore sorts the rows by rank and skips ranks already shown, so
        /// the order of these calls does not decide the on-screen order.
        /// </summary>
        protected virtual void SetRetrievedScores(HighscoreData retrievedTopScore, HighscoreData retrievedPlayerScore)
        {
            LeaderboardShownEvent(leaderboard.LeaderboardID, false);

            SetScoreLoading(false);
            HideElementsOnFailure(false);

            // Null when not logged in or when the player has no score, and then only top entries
            // are drawn.
            if (retrievedPlayerScore != null)
            {
                SetScore(retrievedPlayerScore.UserScore);

                if (retrievedPlayerScore.BetterThanYou != null && retrievedPlayerScore.BetterThanYou.Length > 0)
                {
                    // Walks BetterThanYou backwards from its last entry. With betterPlayersToShow
                    // 2 and five entries, indices 4 and 3 are drawn.
                    for (int i = betterPlayersToShow, j = retrievedPlayerScore.BetterThanYou.Length - 1;
                        i > 0 && j >= 0;
                        j--, i--)
                    {
                        SetScore(retrievedPlayerScore.BetterThanYou[j]);
                    }
                }

                if (retrievedPlayerScore.WorseThanYou != null && retrievedPlayerScore.WorseThanYou.Length > 0)
                {
                    // Walks WorseThanYou forwards from index 0, for at most worsePlayersToShow
                    // entries.
                    for (int i = worsePlayersToShow, j = 0;
                        i > 0 && j < retrievedPlayerScore.WorseThanYou.Length;
                        j++, i--)
                    {
                        SetScore(retrievedPlayerScore.WorseThanYou[j]);
                    }
                }
            }

            // The count check includes the player's rows. Example: max 3, player rank 5 with ranks
            // 4 and 6 shown already gives 3 rows, so no top entries are added.
            for (int i = 0; i < retrievedTopScore.Scores.Length; i++)
            {
                if (scoreRewardElements.Count >= maxPlayersToShow)
                {
                    break;
                }

                SetScore(retrievedTopScore.Scores[i]);
            }

            // A logged-out player sees the login prompt under a full top list, when the service
            // returned exactly maxPlayersToShow entries and none of them is the player.
            if (!scoreService.LoginService.IsLoggedIn && retrievedTopScore.UserScore == null &&
                retrievedTopScore.Scores.Length == maxPlayersToShow)
            {
                loginElement.gameObject.SetActive(true);
            }
        }

        private void OnRetryButtonClickedEvent()
        {
            HideFeedback();

            RemoveScores();

            if (!scoreService.LoginService.IsLoggedIn)
            {
                PerformLogin();
            }
            else
            {
                LoadScores();
            }
        }

        private void OnConnectButtonClickedEvent()
        {
            HideFeedback();

            RemoveScores();

            LoadScores();
        }

        private void OnLoginButtonClickedEvent()
        {
            PerformLogin();
        }

        private void SetScoreLoading(bool isLoading)
        {
            loginButton.interactable = !isLoading;

            scoresLoadingGO.SetActive(isLoading);
        }

        /// <summary>
        /// Hides the loading indicator and every feedback panel. It does not touch
        /// elementsToHideOnFailure.
        /// </summary>
        private void HideFeedback()
        {
            scoresLoadingGO.SetActive(false);

            loginElement.SetActive(false);

            connectElement.SetActive(false);

            failElement.SetActive(false);

            noScoresGO.SetActive(false);
        }

        /// <summary>
        /// Destroys every row and spacer; Unity's Destroy removes them at the end of the frame, but
        /// the lists are cleared at once.
        /// </summary>
        private void RemoveScores()
        {
            foreach (ScoreRewardElementV4 t in scoreRewardElements)
            {
                Destroy(t.gameObject);
            }

            scoreRewardElements.Clear();

            DestroySpacers();
        }

        /// <summary>
        /// Spawns one row at its rank-ordered place in contentRoot. A rank already on screen is
        /// skipped, so rows coming from both result sets appear once.
        /// </summary>
        protected virtual void SetScore(UserScore userScore)
        {
            // Rows go before the loading indicator by default, so a row ranked below all existing
            // ones is placed just above it.
            int indexOfScoresInProgress = scoresLoadingGO.transform.GetSiblingIndex();

            foreach (ScoreRewardElementV4 t in scoreRewardElements)
            {
                if (t.Rank == userScore.Rank)
                {
                    return;
                }

                int scoreElSiblingIndex = t.transform.GetSiblingIndex();

                // Moves the insertion point up to the first existing row with a worse rank.
                // Example: ranks 1 and 7 at indices 0 and 1, loading at 2; rank 2 is inserted at
                // index 1, between them.
                if (t.Rank > userScore.Rank && scoreElSiblingIndex < indexOfScoresInProgress)
                {
                    indexOfScoresInProgress = scoreElSiblingIndex;
                }
            }

            // The player's own row also fills the rank banner and the public GlobalPlayerRank and
            // GlobalPlayerScore.
            if (userScore.User.IsYou == UserBoolValue.TRUE)
            {
                SetRank(userScore);

                globalPlayerRank = userScore.Rank;
                globalPlayerScore = userScore.Score;
            }

            SpawnScoreRewardElement(indexOfScoresInProgress, userScore);

            CheckSpacer();
        }

        /// <summary>
        /// The prefab must carry both ScoreRewardElementV4 and TournamentOverviewRewardElement,
        /// since both are read without null checks.
        /// </summary>
        private void SpawnScoreRewardElement(int index, UserScore userScore)
        {
            GameObject scoreRewardElementGO = Instantiate(leaderboardElementPrefab);

            ScoreRewardElementV4 scoreRewardElement = scoreRewardElementGO.GetComponent<ScoreRewardElementV4>();
            scoreRewardElement.SetForScore(userScore, timeIsScore, avatarIconService);
            scoreRewardElement.transform.SetParent(contentRoot);
            scoreRewardElement.transform.Reset();
            // Setting the sibling index after parenting puts the row at the index SetScore
            // computed, pushing later rows down.
            scoreRewardElement.transform.SetSiblingIndex(index);

            TournamentOverviewRewardElement rewardElement =
                scoreRewardElementGO.GetComponent<TournamentOverviewRewardElement>();
            SetReward(rewardElement, userScore);

            scoreRewardElements.Add(scoreRewardElement);
        }

        protected virtual void SetReward(TournamentOverviewRewardElement rewardElement, UserScore userScore)
        {
            rewardElement.SetFromRankScore(userScore.Rank, userScore.Score, leaderboard);
        }

        private void SetRank(UserScore score)
        {
            if (rankBannerView != null)
            {
                rankBannerView.gameObject.SetActive(true);
                rankBannerView.SetFromScore(score);
            }
        }

        /// <summary>
        /// Rebuilds all spacers after each row, because a new row can close an earlier gap or open
        /// a new one.
        /// </summary>
        private void CheckSpacer()
        {
            if (!useSpacer)
            {
                return;
            }

            DestroySpacers();

            if (scoreRewardElements.Count <= 1)
            {
                return;
            }

            // Sorted by rank because scoreRewardElements is in spawn order, not screen order.
            List<ScoreRewardElementV4> orderedScoreRewardElements =
                new List<ScoreRewardElementV4>(scoreRewardElements.OrderBy(o => o.Rank));

            ScoreRewardElementV4 lastScoreRewardElement = orderedScoreRewardElements[0];

            for (int i = 1; i < orderedScoreRewardElements.Count; i++)
            {
                ScoreRewardElementV4 currentScoreRewardElement = orderedScoreRewardElements[i];

                // Example: ranks 1, 2, 5 put one spacer between 2 and 5; ranks 1, 2, 3 get none.
                if (currentScoreRewardElement.Rank - lastScoreRewardElement.Rank != 1)
                {
                    GameObject spacerGO = Instantiate(spacerPrefab, contentRoot);

                    spacerGO.transform.Reset();
                    // Taking the lower row's index puts the spacer directly above it and pushes
                    // that row down.
                    spacerGO.transform.SetSiblingIndex(currentScoreRewardElement.transform.GetSiblingIndex());
                    spacerGOs.Add(spacerGO);
                }

                lastScoreRewardElement = currentScoreRewardElement;
            }
        }

        private void DestroySpacers()
        {
            foreach (GameObject spacerGO in spacerGOs)
            {
                Destroy(spacerGO);
            }

            spacerGOs.Clear();
        }
    }
}
