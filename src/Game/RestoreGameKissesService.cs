/*
 * Keeps the locally logged kiss total in step with the kissLeaderboard score and then spends
 * pending level-ups. After a successful login it requests that leaderboard's scores. A successful
 * fetch, or any score retrieved or submitted event for that leaderboard, reads the local
 * leaderboard score and raises the TotalKissesReceived and SessionKissesReceived stats to match
 * it. Each of these updates then performs level-ups and adds their reward items to the inventory.
 */
using UnityEngine;
using Sticky.Utils.Tracking;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Weave;

namespace Game
{
    public class RestoreGameKissesService : IService
    {
        ScoreService scoreService;
        StatLogger statLogger;
        ILoginService loginService;
        ProgressionService progressionService;
        InventoryService inventoryService;

        public RestoreGameKissesService(StatLogger statLogger, ScoreService scoreService, ILoginService loginService, ProgressionService progressionService,
                InventoryService inventoryService)
        {
            this.progressionService = progressionService;
            this.inventoryService = inventoryService;
            this.loginService = loginService;

            loginService.LoggedInEvent += OnLoggedInEvent;

            this.statLogger = statLogger;
          
            this.scoreService = scoreService;
            // Removing each handler before adding it means this instance never ends up subscribed
            // twice to the same score event.
            this.scoreService.ScoreRetrievedEvent -= OnScoreRetrievedEvent;
            this.scoreService.ScoreRetrievedEvent += OnScoreRetrievedEvent;

            this.scoreService.ScoreSubmittedEvent -= OnScoreSubmittedEvent;
            this.scoreService.ScoreSubmittedEvent += OnScoreSubmittedEvent;

        }

       void OnScoreSubmittedEvent(string leaderboardID, int score, UserScore returnScore)
        {
            if (leaderboardID == "kissLeaderboard")
            {
                UpdateLocalKissesScore();
            }
        }

        void OnLoggedInEvent(bool success, bool wasSilentLogin, RequestError error, IAuthenticationData authenticationData)
        {
            if(success)
            {
                scoreService.GetScores("kissLeaderboard", OnScoreCompletedCallback, true, true, false);
            }
        }

        /// <summary>
        /// The fetch callback forwards to the same handler as the event, which still checks the
        /// leaderboard ID.
        /// </summary>
        void OnScoreCompletedCallback(bool success, Error error, HighscoreData score)
        {
            if (success)
            {
                OnScoreRetrievedEvent(score);
            }
        }

        void OnScoreRetrievedEvent(HighscoreData score)
        {
            if(score.LeaderboardID == "kissLeaderboard")
            {
                UpdateLocalKissesScore();
            }
        }

        void UpdateLocalKissesScore()
        {
            UpdateKissesAmount(scoreService.GetLocalScore("kissLeaderboard"));
        }

        void UpdateKissesAmount(int score)
        {
            int currentLocalKisses = (int)statLogger.GetTotalForStatsOfType("TotalKissesReceived");

            // Stats only move up: a score of 120 against a logged total of 100 logs 20 to both
            // session and total, while a lower or equal score leaves them unchanged.
            if (score > currentLocalKisses)
            {
                int increase = score - currentLocalKisses;
                statLogger.Log("None", "SessionKissesReceived", increase, false);
                statLogger.Log("None", "TotalKissesReceived", increase, false);
                statLogger.Save();


            }
            // Check level up capabilities
            while (progressionService.NumLevelUpsAvailable > 1)
            {
                // The loop stops once the count is 1 or less, so a single available level-up is
                // not performed here, and it ends only when PerformLevelUp brings the count that
                // low; it runs on every update, even when no kisses were added.
                WeaveItem[] levelUpReward;
                progressionService.PerformLevelUp(out levelUpReward);
                foreach (WeaveItem weaveItem in levelUpReward)
                {
                    inventoryService.AttemptAddItemQuantity(weaveItem.ItemType, weaveItem.Quantity, new ItemGainData("LEVEL_UP", false));
                }
            }

        }




       

        }

    public class RestoreGameKissesServiceFactory : IServiceFactory<RestoreGameKissesService>
    {

        /// <summary>
        /// The login dependency is resolved as WeaveLoginService and passed in as the
        /// ILoginService.
        /// </summary>
        public RestoreGameKissesService Construct(IServiceLocator serviceLocator)
        {
            return new RestoreGameKissesService(serviceLocator.Get<StatLogger>(), serviceLocator.Get<ScoreService>(), serviceLocator.Get<WeaveLoginService>(),
                serviceLocator.Get<ProgressionService>(), serviceLocator.Get<InventoryService>());
        }
    }
}
