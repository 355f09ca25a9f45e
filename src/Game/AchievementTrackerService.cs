/*
 * Turns gameplay, shop, login and tournament activity into achievement progress. The constructor
 * subscribes to events from the score, gachapon, equipment, login and tournament services and to
 * game events on GlobalEvents. Each handler, and the end-of-run pass over the stat logger's
 * session stats, funnels into the UpdateAchievement helpers, which look achievements up by ID or
 * by type and call Add on each one found. Tournament joins are counted once per leaderboard,
 * through either the entry fee or the first score submitted. The two paths share the
 * paid-leaderboard set and a cache of local scores so that a join is not counted by both.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{

	public class AchievementTrackerService : IService
    {
        GlobalEvents globalEvents;
        AchievementService achievementService;        
        StatLogger statLogger;
        ScoreService scoreService;
        InventoryService inventoryService;
        
        ItemLibrary itemLibrary;
        TournamentService tournamentService;

        /// <summary>
        /// Local scores keyed by leaderboard ID, seeded in the constructor and refreshed from the
        /// score service; a leaderboard missing from here marks a score submission as the first one
        /// for it.
        /// </summary>
        Dictionary<string, int> submittedScores;        

        // Leaderboards already counted through their tournament's entry fee.
        HashSet<string> paidLeaderboardIDs = new HashSet<string>();

        /// <summary>
        /// loginService, equipmentService and scrapeGameService are only used to subscribe here and
        /// are not kept, and this class never unsubscribes any of its handlers.
        /// </summary>
        public AchievementTrackerService(AchievementService achievementService, GlobalEvents globalEvents, WeaveLoginService loginService, StatLogger statLogger, EquipmentService equipmentService, TournamentService tournamentService, GachaponLootService scrapeGameService, ScoreService scoreService, InventoryService inventoryService, ItemLibrary itemLibrary)
        {
            this.globalEvents = globalEvents;            
            this.achievementService = achievementService;
            this.statLogger = statLogger;
            this.scoreService = scoreService;
            this.inventoryService = inventoryService;
            this.itemLibrary = itemLibrary;
            this.tournamentService = tournamentService;

            // Seeded before the subscriptions below, so the first OnScoreSubmittedEvent already
            // compares against the existing local scores.
            submittedScores = scoreService.GetAllLocalScores();

            // Score service
            this.scoreService.ScoreRetrievedEvent += OnScoreRetrievedEvent;
            this.scoreService.ScoreSubmittedEvent += OnScoreSubmittedEvent;

            // Gachapon
            scrapeGameService.GachaponPaidEvent += OnGachaponPaidEvent;
            scrapeGameService.RewardClaimedEvent += OnGachaponRewardClaimed;

            equipmentService.EquipmentChangedEvent += OnEquipmentChangedEvent;

            loginService.LoggedInEvent += OnLoggedInEvent;

            tournamentService.EntryFeePaidEvent += OnTournamentEntryFeePaidEvent;

            this.globalEvents.Subscribe<GameStartedEvent>(OnGameStartedEvent);
            this.globalEvents.Subscribe<BreakPreviousRecordEvent>(OnBreakPreviousRecordEvent);
            this.globalEvents.Subscribe<PlayerDiedEvent>(OnPlayerDiedEvent);
            // A run's stats count once, when it ends (before the stats trackers clear them as its
            // result is left).
            this.globalEvents.Subscribe<GameEndedEvent>(evt => ProcessAchievementProgress());

            // LoggedInEvent only reports logins raised after the subscription above, so a user who
            // is already logged in is credited here once, at construction.
            if (loginService.IsLoggedIn) {
                UserIsLoggedIn();
            }
        }
        
        /// <summary>
        /// Every call feeds the current session stats in again; the GameEndedEvent subscription
        /// makes it run once per ended run.
        /// </summary>
        public void ProcessAchievementProgress()
        {         
            ProcessBoostsActivated();
            ProcessEnemiesKilled();
            ProcessJumpsPerformed();
            ProcessHeightReached();   
            ProcessKissesReceived();         
        }
        
        private void ProcessBoostsActivated()
        {
            // Stats come back as floats and are rounded to the nearest int before use, e.g. 2.6
            // becomes 3.
            int boostsActivated = Mathf.RoundToInt(statLogger.GetStat("Boost_Activated", "SessionScoreType"));
            UpdateAchievementProgress("Activate100Boosts", boostsActivated);
        }

        void OnPlayerDiedEvent(PlayerDiedEvent evt)
        {
            // Deaths from spike traps or with no cause are not counted; a death caused by any
            // other enemy adds one.
            if (evt.CauseOfDeath == EnemyType.SPIKE_TRAP || evt.CauseOfDeath == EnemyType.NONE) {
                return;
            }
           UpdateAchievementProgress("HitBy200Enemies", 1);
        }

#region Gachapon
        void OnGachaponPaidEvent()
        {
            UpdateAchievementProgress("Play50Gachapon", 1);
        }

        /// <summary>
        /// Credits only CHARACTER and TRAIL rewards, adding the item's quantity to every
        /// achievement of the matching type; cost and wonJackpot play no part.
        /// </summary>
        void OnGachaponRewardClaimed(int cost, ItemData itemData, bool wonJackpot = false)
        {
            if (itemData.Config.Category == CategoryType.CHARACTER) {
                UpdateAchievementTypeProgress("UnlockCharacters", itemData.Quantity);
            } 

            if (itemData.Config.Category == CategoryType.TRAIL) {
                UpdateAchievementTypeProgress("UnlockTrails", itemData.Quantity);
            } 
        }
#endregion

        /// <summary>
        /// The leaderboard ID is stored so that OnScoreSubmittedEvent does not count the same join
        /// again; the join is still counted when the tournament or its leaderboard is not found.
        /// </summary>
        void OnTournamentEntryFeePaidEvent(string tournamentID)
        {
            Tournament tournament = tournamentService.GetTournament(tournamentID);
            if (tournament != null && tournament.ActiveOrAvailableLeaderboard != null) {
                paidLeaderboardIDs.Add(tournament.ActiveOrAvailableLeaderboard.LeaderboardID);
            }
            UpdateAchievementProgress("Join25Tournaments", 1);
        }

        void OnEquipmentChangedEvent(InventoryItem itemData)
        {
            // Counts only when at least one of the equipped item type is owned and that item is
            // not unlocked by default, so equipping starter items gives no progress.
            if (inventoryService.HasItemQuantity(itemData.ItemType, 1) && !itemLibrary.GetItemConfigByItemType(itemData.ItemType).IsUnlockedByDefault) {
                UpdateAchievementProgress("CustomizeCharacter", 1);
            }
        }

        void OnBreakPreviousRecordEvent(BreakPreviousRecordEvent evt)
        {
            UpdateAchievementProgress("BreakPreviousRecord", 1);
        }

        /// <summary>
        /// Failed logins are ignored; silent and interactive logins count alike.
        /// </summary>
        void OnLoggedInEvent(bool success, bool wasSilentLogin, Error error, IAuthenticationData authenticationData)
        {
            if (success) {
                UserIsLoggedIn();
            }            
        }

        void UserIsLoggedIn()
        {
            UpdateAchievementProgress("ConnectWithWeave", 1);      
        }

        #region Tracked Event Handlers        

        void OnGameStartedEvent(GameStartedEvent evt)
        {
            UpdateAchievementTypeProgress("PlayGames", 1);
        }

        #endregion

        void ProcessJumpsPerformed()
        {
            int jumps = Mathf.RoundToInt(statLogger.GetStat("Times_Jumped", "SessionScoreType"));
            UpdateAchievementTypeProgress("TimesJumped", jumps);
        }

        void ProcessEnemiesKilled()
        {            
            int enemiesKilled = Mathf.RoundToInt(statLogger.GetStat("Enemies_Killed", "SessionScoreType"));
            UpdateAchievementTypeProgress("CrushEnemies", enemiesKilled);            

            // Per-enemy kills come from the SessionEnemyTypesKilled stat type, keyed by the
            // EnemyType name.
            int birdsKilled = Mathf.RoundToInt(statLogger.GetStat(EnemyType.BIRD.ToString(), "SessionEnemyTypesKilled"));
            UpdateAchievementProgress("Crush100Dragons", birdsKilled);

            {
                // Three enemy types are summed into one achievement, e.g. 2 GUARD, 1 GUARD_HELMET
                // and 3 HALBERDIER kills give 6.
                int orcsKilled = Mathf.RoundToInt(statLogger.GetStat(EnemyType.GUARD.ToString(), "SessionEnemyTypesKilled")) +
                                              Mathf.RoundToInt(statLogger.GetStat(EnemyType.GUARD_HELMET.ToString(), "SessionEnemyTypesKilled") +
                                              Mathf.RoundToInt(statLogger.GetStat(EnemyType.HALBERDIER.ToString(), "SessionEnemyTypesKilled")));
                UpdateAchievementProgress("Crush100Orcs", orcsKilled);
            }
        }

        void ProcessKissesReceived()
        {            
            // The total sums every kiss stat's value, while the single-run figure is the number of
            // kiss stats, e.g. stats of 3 and 2 give 5 and 2.
            int kisses = Mathf.RoundToInt(statLogger.GetTotalForStatsOfType("SessionKissesReceived"));
            UpdateAchievementTypeProgress("CollectKisses", kisses);            

            int kissesSingleRun = statLogger.GetStatsOfType("SessionKissesReceived").Count;
            // Passes _set as true, as ProcessHeightReached does; the count-style calls leave it
            // false.
            UpdateAchievementTypeProgress("KissLadiesSingleRun", kissesSingleRun, true);
        }
        
        void ProcessHeightReached()
        {
            int height = Mathf.RoundToInt(statLogger.GetStat("Height_Reachted", "SessionScoreType"));
            UpdateAchievementTypeProgress("ReachPlatform", height, true);
        }

        #region Update Achievement Helpers

        /// <summary>
        /// Applies the same value to every achievement of the given type; an unknown type yields a
        /// null list and nothing happens.
        /// </summary>
        void UpdateAchievementTypeProgress(string achievementType, int sum, bool _set = false)
        {
            List<Achievement> achievements = achievementService.GetListOfAchievementTypeOrNull(achievementType);
            if (achievements == null) {
                return;
            }
            foreach (Achievement achievement in achievements) {
                UpdateAchievementProgress(achievement, sum, _set);
            }
        }

        /// <summary>
        /// Resolves a single achievement by ID; if the lookup gives null, the overload below skips
        /// it.
        /// </summary>
        void UpdateAchievementProgress(string achievementId, int sum, bool _set = false)
        {
            Achievement achievement = achievementService.GetAchievement(achievementId);
            UpdateAchievementProgress(achievement, sum, _set);
        }

        /// <summary>
        /// All progress ends here: null achievements are ignored, and _set is handed to
        /// Achievement.Add together with true as the third argument.
        /// </summary>
        void UpdateAchievementProgress(Achievement achievement, int sum, bool _set = false)
        {
            if (achievement != null) {
                achievement.Add(sum, _set, true);
            }
        }

        #endregion        

        void OnScoreSubmittedEvent(string leaderboardID, int score, UserScore returnScore)
        {
            // Only a leaderboard absent from the cache counts. The cache is refreshed first, so
            // once the local scores hold this leaderboard, later submissions to it are skipped. A
            // leaderboard whose entry fee was already paid is not counted a second time.
            if (!submittedScores.ContainsKey(leaderboardID)) {
                submittedScores = scoreService.GetAllLocalScores();
                if (!paidLeaderboardIDs.Contains(leaderboardID)) {
                    UpdateAchievementProgress("Join25Tournaments", 1);
                }
            }
        }

        void OnScoreRetrievedEvent(HighscoreData score)
        {
            // Refreshing on every retrieved score means that leaderboards which show up in the
            // local scores this way are no longer treated as first submissions.
            submittedScores = scoreService.GetAllLocalScores();
        }
    }


    public class AchievementTrackerServiceFactory : IServiceFactory<AchievementTrackerService>
    {
        public AchievementTrackerServiceFactory()
        {            			  
        }

        public AchievementTrackerService Construct(IServiceLocator serviceLocator)
        {            
            // Resolves each dependency from the locator in the constructor's parameter order, so
            // all ten services are fetched when this service is built.
            return new AchievementTrackerService(
                serviceLocator.Get<AchievementService>(),
                serviceLocator.Get<GlobalEvents>(),
                serviceLocator.Get<WeaveLoginService>(),
                serviceLocator.Get<StatLogger>(),
                serviceLocator.Get<EquipmentService>(),
                serviceLocator.Get<TournamentService>(),
                serviceLocator.Get<GachaponLootService>(),
                serviceLocator.Get<ScoreService>(),
                serviceLocator.Get<InventoryService>(),
                serviceLocator.Get<ItemLibrary>()
            );
        }
    }

}
