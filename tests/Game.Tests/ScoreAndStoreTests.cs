/*
 * Exercises the engine's stat logger, inventory, local scores with leaderboards, and in-app store
 * through the services that Get returns. Those services can carry state from one test to the next,
 * so each test either resets what it reads or measures relative to a starting value. The score
 * tests build a ScoreService around AnsweringScoreServer. That server records every submitted
 * score, answers callbacks at once, and fails submits while Online is false.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;
using Xunit;

namespace Game.Tests
{
    public class ScoreAndStoreTests : EngineTest
    {
        [Fact]
        public void AGameTrackerLogsStatsThatAreTotalledByTypeAndReset()
        {
            StatLogger statLogger = Get<StatLogger>();
            // Both types are cleared first so that earlier logs cannot change the totals asserted
            // below.
            statLogger.ResetAllStatsOfType("TotalScoreType");
            statLogger.ResetAllStatsOfType("SessionScoreType");
            // The tracker logs one touch for each event while it listens, none as it is built.
            var tracker = new UniquePlatformTouchedGameTracker(Get<GlobalEvents>(), statLogger);
            tracker.StartListening();
            Get<GlobalEvents>().Invoke(new UniquePlatformTouchedEvent());
            tracker.StopListening();
            Get<GlobalEvents>().Invoke(new UniquePlatformTouchedEvent());
            statLogger.Log("Times_Jumped", "TotalScoreType", 4f);
            statLogger.Log("Height_Reachted", "SessionScoreType", 9f, true);
            statLogger.Log("Height_Reachted", "SessionScoreType", 7f, true);

            // The expected 5 is the single touch logged while listening plus the 4 jumps.
            Assert.Equal(5f, statLogger.GetTotalForStatsOfType("TotalScoreType"));
            // The two stats are UniquePlatform_Touched and Times_Jumped.
            Assert.Equal(2, statLogger.GetStatsOfType("TotalScoreType").Count);
            // Values 9 and 7 were logged with the flag set, and the expected 8 is their mean
            // rather than their sum of 16.
            Assert.Equal(8f, statLogger.GetTotalForStatsOfType("SessionScoreType"));
            statLogger.ResetAllStatsOfType("SessionScoreType");
            // Resetting one type zeroes its stats, while the same stat under TotalScoreType keeps
            // its 1.
            Assert.Equal(0f, statLogger.GetStat("UniquePlatform_Touched", "SessionScoreType"));
            Assert.Equal(1f, statLogger.GetStat("UniquePlatform_Touched", "TotalScoreType"));
        }

        [Fact]
        public void TheInventoryAddsAndSpendsAndRefusesWhatIsShortOrUnknown()
        {
            InventoryService inventory = Get<InventoryService>();
            int gained = 0;
            // Sums the quantity of every gain event, so refused adds can be seen to raise none.
            Get<GlobalEvents>().Subscribe<ItemGainedEvent>(e => gained += e.Quantity);

            Assert.True(inventory.AttemptAddItemQuantity("coin", 5, new ItemGainData("PICK_UP")));
            // Removing everything but 2, whatever the starting count, leaves a known quantity for
            // the later asserts.
            Assert.True(inventory.AttemptRemoveItemQuantity("coin", inventory.GetItemQuantity("coin") - 2, new ItemDrainData("GACHAPON")));
            // Asking for 3 when only 2 are held is refused, and the count stays at 2.
            Assert.False(inventory.AttemptRemoveItemQuantity("coin", 3, new ItemDrainData("GACHAPON")));
            Assert.Equal(2, inventory.GetItemQuantity("coin"));
            // After the locator is disposed, a freshly resolved inventory still reports 2, so
            // quantities outlive the service instance.
            GlobalServiceLocator.Instance.Dispose();
            Assert.Equal(2, Get<InventoryService>().GetItemQuantity("coin"));
            // Rebinds to the new instance so the later calls go to a live service.
            inventory = Get<InventoryService>();

            // player01 is unlocked by default and cannot be had twice; no item is called "dragon".
            Assert.True(inventory.IsDuplicateItem("player01"));
            Assert.False(inventory.AttemptAddItemQuantity("player01", 1, new ItemGainData("LEVEL_UP")));
            Assert.False(inventory.AttemptAddItemQuantity("dragon", 1, new ItemGainData("LEVEL_UP")));
            // Only the first add raised an event: 5 coins, and no event from either refused add.
            Assert.Equal(5, gained);
        }

        [Fact]
        public void TheLocalScoreKeepsTheBestAsTheLeaderboardRanks()
        {
            // A fresh suffix keeps these leaderboard IDs apart from local scores stored by earlier
            // runs.
            string run = Guid.NewGuid().ToString("N");
            Get<LeaderboardConfigurationService>().AddLeaderboardConfigData(
                new LeaderboardConfigData("height" + run, "height", true, false),
                new LeaderboardConfigData("time" + run, "time", false, false),
                new LeaderboardConfigData("kisses" + run, "kisses", true, true));
            ScoreService scoreService = NewScoreService(new AnsweringScoreServer());
            string refused = null;

            foreach (int score in new[] { 10, 7, 12 })
            {
                // Records the error type only on a failure and keeps the earlier value on a
                // success. Here only the 7 fails, because it is below 10.
                scoreService.SubmitScore("height" + run, score, (success, error, userScore) => refused = success ? refused : error.ErrorType);
            }
            foreach (int score in new[] { 30, 40, 20 })
            {
                scoreService.SubmitScore("time" + run, score, (success, error, userScore) => { });
            }
            scoreService.SubmitScore("kisses" + run, 5, (success, error, userScore) => { });
            scoreService.SubmitScore("kisses" + run, 3, (success, error, userScore) => { });

            Assert.Equal("SCORE_NOT_BETTER", refused);
            // The asserts trace how each config behaves. Height keeps the highest value (10, 7, 12
            // gives 12). Time keeps the lowest (30, 40, 20 gives 20). Kisses adds up (5 + 3 gives
            // 8).
            Assert.Equal(12, scoreService.GetLocalScore("height" + run));
            Assert.Equal(20, scoreService.GetLocalScore("time" + run));
            Assert.Equal(8, scoreService.GetLocalScore("kisses" + run));
            scoreService.ResetLocalScore("height" + run);
            // After a reset, -1 is returned and the ID is also gone from GetAllLocalScores.
            Assert.Equal(-1, scoreService.GetLocalScore("height" + run));
            Assert.False(scoreService.GetAllLocalScores().ContainsKey("height" + run));
        }

        [Fact]
        public void AScoreThatFailedToGoIsSentBeforeItsLeaderboardIsRetrieved()
        {
            string board = "board" + Guid.NewGuid().ToString("N");
            var server = new AnsweringScoreServer { Online = false };
            ScoreService scoreService = NewScoreService(server);
            int submitted = 0;
            scoreService.ScoreSubmittedEvent += (leaderboardID, score, returnScore) => submitted = score;
            bool? retrieved = null;

            // The server is offline, so this submit fails and the score is left waiting to be
            // sent.
            scoreService.SubmitScore(board, 50, (success, error, userScore) => { });
            scoreService.GetScores(board, (success, error, score) => retrieved = success);
            // The retrieval first resends the waiting score. That resend fails while offline, so
            // the retrieval reports failure.
            Assert.False(retrieved);
            server.Online = true;
            scoreService.GetScores(board, (success, error, score) => retrieved = success);

            Assert.True(retrieved);
            // ScoreSubmittedEvent fires only once a submit succeeds, here on the second resend.
            Assert.Equal(50, submitted);
            // The three submissions are the first attempt, the failed resend and the successful
            // resend, all of 50.
            Assert.Equal(new[] { 50, 50, 50 }, server.Submitted.ToArray());
        }

        [Fact]
        public void APurchaseThroughTheBillingStandInComesBackUnpaid()
        {
            // Starts from the current coin count, because earlier tests may have changed it.
            int coins = Get<InventoryService>().GetItemQuantity("coin");
            var store = Get<GameInAppPurchaseService>();
            Assert.Equal(2, store.GetProducts().Count);
            bool? paid = null;

            // The purchase callback reports false, and no coins are granted.
            store.BuyProductID("coins_small", success => paid = success);

            Assert.False(paid);
            Assert.Equal(coins, Get<InventoryService>().GetItemQuantity("coin"));
        }

        private static ScoreService NewScoreService(AnsweringScoreServer server)
        {
            return new ScoreService(server, Get<LeaderboardConfigurationService>(), Get<LocalDataManager>());
        }

        /// <summary>A score server that answers at once: a submit goes when online, a retrieval finds the last one.</summary>
        private class AnsweringScoreServer : ScoreServerBase
        {
            public bool Online = true;
            /// <summary>
            /// Holds every score passed to a submit, whether or not the submit succeeded.
            /// </summary>
            public readonly System.Collections.Generic.List<int> Submitted = new System.Collections.Generic.List<int>();

            public AnsweringScoreServer()
                : base(10, 60, null, null, Packet(), new DataContainer(), new DataContainer(), Get<LocalDataManager>(), Get<LeaderboardConfigurationService>(), null)
            {
            }

            private static DataPacket Packet()
            {
                // A new key per server gives each instance its own stored data packet.
                return Get<LocalDataManager>().GetDataPacket("scoreServer" + Guid.NewGuid().ToString("N"));
            }

            public override IUserService UserService
            {
                get { return null; }
            }

            protected override void PerformSubmitScore(string tableID, int score, SubmitScoreToDBHandler onCompleteCallback)
            {
                Submitted.Add(score);
                // Answers synchronously. When offline, it reports NO_INTERNET_CONNECTION, yet the
                // score is still recorded above.
                onCompleteCallback(Online, Online ? null : new RequestError("NO_INTERNET_CONNECTION"), new UserScore(null, score, 1));
            }

            protected override void PerformRetrieveScores(string tableID, RetrieveScoreHandler onCompleteCallback, bool includeScoresNearPlayer = true, bool friendsOnly = false, int limit = 10, int startRank = 1, DateTime? fromDate = null, DateTime? toDate = null)
            {
                // Returns the latest submitted score as rank 1, so a score must have been
                // submitted before any retrieval.
                UserScore last = new UserScore(null, Submitted[Submitted.Count - 1], 1);
                onCompleteCallback(true, null, new HighscoreData(tableID, last, new[] { last }, new UserScore[0], new UserScore[0], limit, startRank, friendsOnly, 1));
            }
        }
    }
}
