/*
 * Drives the game end to end against the server harness from WeaveServerTest, covering
 * achievements, tournament joining and entry fees, tournament goals and time limits, leaderboard
 * submission and reward claims. Most tests log in through Login, which also registers the user and
 * hooks OnScoreSubmitted, so the submissions counter rises with each score the ScoreService
 * reports. A test reads that counter before a run and then waits for it to move. The flow is
 * driven in one of two ways: by scripts given to StartTests.RunStart, whose text output is
 * matched, or by pushing the Startup state machine and clicking or touching objects while
 * PlayerLoop steps frames. Asynchronous service calls become waits by setting a nullable flag in
 * the callback and polling it with RunUntil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeCore;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class AchievementTournamentTests : WeaveServerTest
    {
        // The scores the server has taken.
        private int submissions;

        public AchievementTournamentTests()
        {
            // Stores 1 under the intro key in the constructor, so it is in place before every
            // test, since xUnit builds a new instance for each test.
            PlayerPrefs.SetInt(SkipIntroRule.SKIP_INTRO_KEY, 1);
        }

        [Fact]
        public void ARunCompletesAnAchievementWhoseBannerShowsOnTheMenuAndWhoseRewardIsClaimedIntoTheInventory()
        {
            Login("anna", "secret1");

            // The script plays one run that touches Water and then returns to the menu, where
            // texts prints the banner. It then opens the achievements screen and claims; state and
            // item coin print the lines the assertions read.
            string output = StartTests.RunStart("wait 0.1\nclick playButton\ntouch player01(Clone) Water\nclick menuButton\nwait 0.3\ntexts\nplay achievementBanner SlideOut\nclick achievementsButton\nwait 0.3\nclick claimButton\nwait 0.5\nstate\nclick nextButton\nitem coin\nquit\n").Replace("\r", "");

            // Each Contains matches consecutive lines, so the order in which the texts command
            // prints the names is checked as well as their values.
            Assert.Contains("achievementBannerTitle: First run\nachievementBannerProgress: 1/1\n", output);
            // The claim popup must be the state stacked on Achievements when state is printed.
            Assert.Contains("Startup: Achievements\nClaimReward: ClaimReward\n", output);
            Assert.Contains("coin: 20\n", output);
        }

        [Fact]
        public void JoiningTheDailyTournamentFromItsScreenTakesTheFeeAndStartsARun()
        {
            Login("anna", "secret1");
            // 15 coins less the join fee of 10 leaves the 5 checked below.
            Get<InventoryService>().AttemptAddItemQuantity("coin", 15, new ItemGainData("TEST"));

            // The first object named button is the daily tournament's entry; texts then prints its
            // title and the join label with its fee.
            string output = StartTests.RunStart("wait 0.1\nclick tournamentsButton\nwait 0.3\nclick button\ntexts\nclick joinButton\nwait 0.5\nstate\nitem coin\nquit\n").Replace("\r", "");

            Assert.Contains("title: Daily tournament\n", output);
            Assert.Contains("joinButton: Join 10\n", output);
            // The "> state" prefix pins the match to the state command's output, so the flow has
            // moved on to Game after joining.
            Assert.Contains("> state\nStartup: Game\n", output);
            Assert.Contains("coin: 5\n", output);
            // The fee flag is read from the service's own tournament, not from the screen.
            Assert.True(Get<TournamentService>().GetTournament("daily").ActiveLeaderboard.EntryFeePaid);
        }

        [Fact]
        public void JoiningWithoutTheFeeIsRefusedAndTakesNothing()
        {
            Login("anna", "secret1");
            // Nine coins is one short of the daily fee of 10, so the join has to be refused.
            Get<InventoryService>().AttemptAddItemQuantity("coin", 9, new ItemGainData("TEST"));
            Tournament daily = RetrieveTournaments().First(t => t.ID == "daily");
            var joined = new List<bool>();

            // No wait follows, so the refusal must reach the callback before the call returns; the
            // list also proves the callback came only once.
            Get<JoinTournamentService>().TryJoinTournament(daily, daily.AvailableLeaderboard, joined.Add);

            Assert.Equal(new[] { false }, joined);
            Assert.False(daily.AvailableLeaderboard.EntryFeePaid);
            Assert.Equal(9, Get<InventoryService>().GetItemQuantity("coin"));
        }

        [Fact]
        public void ReachingAJoinedTournamentsGoalShowsTheGoalScreenAndEndsTheRunWithoutADeathWithItsTimeOnTheBoard()
        {
            Login("anna", "secret1");
            Get<InventoryService>().AttemptAddItemQuantity("coin", 10, new ItemGainData("TEST"));
            LayerActivator game = JoinFromTheTournamentsScreen("fastestCoins");
            var ended = new List<GameEndedEvent>();
            // Subscribed after joining, so only this run's end is recorded.
            Get<GlobalEvents>().Subscribe<GameEndedEvent>(ended.Add);
            float reachedAt = -1f;
            // Holds the game's played time at the moment the goal event fires; -1 means it never
            // fired.
            Get<GlobalEvents>().Subscribe<GoalReachedEvent>(e => reachedAt = Get<GameService>().TimePlayed);
            // Captured before the run so the wait below is for this run's submission only.
            int before = submissions;

            // The tournament's goal: three coins, a second into the run.
            RunSeconds(1f);
            for (int i = 0; i < 3; i++)
            {
                // Each pass takes a coin from the pool and makes it touch the player, as a pickup
                // does.
                Physics2D.Contact(Player.PlayerInstance.GetComponent<Collider2D>(), Get<CoinPoolService>().GetCoin().GetComponent<Collider2D>(), "Enter");
            }
            // 1.2 seconds lets the goal text appear, and the further second lets the flow switch
            // to Result.
            RunSeconds(1.2f);
            Assert.Equal("Tournament complete!", GameObject.Find("goalReached").GetComponent<Text>().text);
            RunSeconds(1f);

            Assert.Equal("Result", game.CurrentState.Name);
            // Assert.Single also fails if the game ended more than once.
            Assert.False(Assert.Single(ended).PlayerDied);
            RunUntil(() => submissions > before);
            // The board keeps the time in milliseconds: a goal reached at 1.234 s is expected as
            // 1234.
            Assert.Equal(Mathf.RoundToInt(reachedAt * 1000f), GetScores("fastestCoins-board").UserScore.Score);
        }

        [Fact]
        public void AJoinedTournamentsTimeLimitEndsTheRunAtTheLimitWithItsKillsOnTheBoard()
        {
            Login("anna", "secret1");
            Get<InventoryService>().AttemptAddItemQuantity("coin", 10, new ItemGainData("TEST"));
            LayerActivator game = JoinFromTheTournamentsScreen("mostKills");
            var ended = new List<GameEndedEvent>();
            Get<GlobalEvents>().Subscribe<GameEndedEvent>(ended.Add);
            int before = submissions;
            // A bird placed apart from the player, stomped.
            Player player = Player.PlayerInstance;
            // The contact is with the bird's Foot child, the stomp counted as the board's one
            // kill.
            Physics2D.Contact(player.GetComponent<Collider2D>(), Bird(player).transform.Find("Foot").GetComponent<Collider2D>(), "Enter");

            // The tournament's limit: 20 seconds.
            RunSeconds(19f);
            // At 19 s the run must still be going; the next 4 s pass the 20 s limit with room for
            // the flow to reach Result.
            Assert.Equal("Game", game.CurrentState.Name);
            RunSeconds(4f);

            Assert.Equal("Result", game.CurrentState.Name);
            Assert.False(Assert.Single(ended).PlayerDied);
            // The played time stops at the limit, with two frames allowed for the frame that
            // crosses it.
            Assert.InRange(Get<GameService>().TimePlayed, 20f, 20f + 2 * PlayerLoop.FrameTime);
            RunUntil(() => submissions > before);
            Assert.Equal(1, GetScores("mostKills-board").UserScore.Score);
        }

        [Fact]
        public void BothPlayersRunsAddUpAndRankOnTheCoinTournamentsBoard()
        {
            Login("anna", "secret1");
            // anna's two runs add up to 5 and bert's one run gives 4, so anna ranks first.
            PlayRun(3);
            PlayRun(2);
            Logout();
            Login("bert", "secret2");
            PlayRun(4);

            HighscoreData scores = GetScores("coins-board");

            Assert.Equal(new[] { "anna", "bert" }, scores.Scores.Select(s => s.User.FirstName));
            Assert.Equal(new[] { 5, 4 }, scores.Scores.Select(s => s.Score));
            Assert.Equal(new[] { 1, 2 }, scores.Scores.Select(s => s.Rank));
        }

        [Fact]
        public void ARunSubmitsToATournamentWithAFeeOnlyOnceItIsJoined()
        {
            // Copies the server's second tournament with a fee of one coin; the with expression
            // keeps all its other fields.
            server.Tournaments[1] = server.Tournaments[1] with { feeItem = "coin", fee = 1 };
            Login("anna", "secret1");
            Get<InventoryService>().AttemptAddItemQuantity("coin", 1, new ItemGainData("TEST"));
            Tournament coins = RetrieveTournaments().First(t => t.ID == "coins");

            // Passing false means this unjoined run is not expected to submit, so PlayRun does not
            // wait on the counter.
            PlayRun(3, false);
            // Read before joining, since the later run fills the board.
            bool outside = GetScores("coins-board").Scores.Length == 0;
            bool? joined = null;
            Get<JoinTournamentService>().TryJoinTournament(coins, coins.AvailableLeaderboard, success => joined = success);
            // Waits for success rather than any answer, because the second run must count as
            // joined.
            RunUntil(() => joined == true);
            PlayRun(2);

            Assert.True(outside);
            // Only the joined run's 2 coins reach the board, not 3 + 2.
            Assert.Equal(2, GetScores("coins-board").UserScore.Score);
        }

        [Fact]
        public void JoiningATournamentWithAFeeAndPlayingItCountsOneJoin()
        {
            server.Tournaments[1] = server.Tournaments[1] with { feeItem = "coin", fee = 1 };
            Login("anna", "secret1");
            // Resolved only so that the tracker exists before the join it has to count.
            Get<AchievementTrackerService>();
            Get<InventoryService>().AttemptAddItemQuantity("coin", 1, new ItemGainData("TEST"));
            Tournament coins = RetrieveTournaments().First(t => t.ID == "coins");
            bool? joined = null;
            Get<JoinTournamentService>().TryJoinTournament(coins, coins.AvailableLeaderboard, success => joined = success);
            RunUntil(() => joined == true);

            PlayRun(2);

            Assert.Equal(1, Get<AchievementService>().GetAchievement("Join25Tournaments").Progress);
        }

        [Fact]
        public void AnAchievementIsCompletedAndRewardedOnce()
        {
            Login("anna", "secret1");
            var completed = new List<string>();
            // Subscribed before the tracker is created, so completions raised while it starts,
            // such as ConnectWithWeave, are caught too.
            Get<AchievementService>().AchievementCompletedEvent += (achievement, fromServer) => completed.Add(achievement.AchievementID);
            Get<AchievementTrackerService>();

            bool sent = false;
            // With |=, sent stays true once firstRun's server processing is reported, whatever
            // comes after it.
            Get<AchievementService>().AchievementCompletionProcessedOnServerEvent += achievement => sent |= achievement.AchievementID == "firstRun";
            Get<GlobalEvents>().Invoke(new GameStartedEvent());
            // The second start must not complete or reward firstRun again.
            Get<GlobalEvents>().Invoke(new GameStartedEvent());
            RunUntil(() => sent);
            RetrieveRewards();

            Assert.Equal(new[] { "ConnectWithWeave", "firstRun" }, completed);
            Assert.Single(Get<IRewardService>().GetCachedUnclaimedRewards().Where(r => r.AchievementID == "firstRun"));
        }

        [Fact]
        public void ARunsKillAndKissesAddToTheirAchievementsWhileItsHeightAndLadiesReplaceTheirs()
        {
            Login("anna", "secret1");
            Get<AchievementTrackerService>();
            AchievementService achievements = Get<AchievementService>();
            // An earlier run's: a kill, two kisses of one lady, platform 9.
            achievements.GetAchievement("crusher").Add(1, false, true);
            achievements.GetAchievement("kisser").Add(2, false, true);
            achievements.GetAchievement("charmer").Add(1, true, true);
            achievements.GetAchievement("climber").Add(9, true, true);
            // The Startup flow is pushed directly instead of run from a script, so the test can
            // touch objects during the run.
            LayerActivator game = new GameObject("FlowLayerStack").AddComponent<FlowLayerStack>().Activator
                .PushStateMachine(Resources.Load<StateMachineData>("Flow/Startup"), true, true, true);
            RunUntil(() => game.CurrentState.Name == "MainMenu");
            HostPointer.Click(GameObject.Find("playButton"));
            RunSeconds(1f);
            Player player = Player.PlayerInstance;

            // A bird stomped, a jump, a lady's two kisses and another bird's side hit.
            Physics2D.Contact(player.GetComponent<Collider2D>(), Bird(player).transform.Find("Foot").GetComponent<Collider2D>(), "Enter");
            // A press at screen point 540,900 gives the run its jump.
            Input.PressMouseButton(0, new Vector3(540f, 900f, 0f), 1);
            RunSeconds(2.5f);
            // The spawner sits one unit right of the player and is told two kisses were given,
            // matching the two kisses the test expects from its lady.
            LadySpawner spawner = new GameObject("LadySpawner").AddComponent<LadySpawner>();
            spawner.transform.position = player.transform.position + Vector3.right;
            spawner.SetKissesGiven(2);
            spawner.Spawn(0);
            // One frame lets the spawned lady appear before her collider is touched.
            PlayerLoop.RunFrame();
            Physics2D.Contact(player.GetComponent<Collider2D>(), spawner.GetComponentInChildren<Lady>().GetComponent<Collider2D>(), "Enter");
            RunSeconds(3f);
            // Read before the side hit ends the run; this is the value climber must end up with.
            int height = Mathf.RoundToInt(Get<StatLogger>().GetStat("Height_Reachted", "SessionScoreType"));
            // A contact with the bird's body rather than its Foot, the side hit that ends the run.
            Physics2D.Contact(player.GetComponent<Collider2D>(), Bird(player).GetComponent<Collider2D>(), "Enter");
            RunUntil(() => game.CurrentState.Name == "Result");
            string[] moved = { "crusher", "Crush100Dragons", "kisser", "charmer", "climber" };
            // Waits until none of the five achievements has increments queued, so the server has
            // the run's changes before they are read back.
            RunUntil(() => moved.All(id => achievements.Server.GetQueuedIncrementsUpdates(id) == 0));
            AchievementServerData[] onServer = null;
            achievements.RetrieveAchievements((success, error, progress) => onServer = progress);
            RunUntil(() => onServer != null);

            // Kills and kisses add: crusher 1 + 1 = 2, kisser 2 + 2 = 4. charmer and climber take
            // the run's values, one lady and the height, in place of 1 and 9.
            var expected = new[] { 2, 1, 4, 1, height };
            // The height must be below the earlier 9, so a replaced value can be told from a kept
            // maximum.
            Assert.InRange(height, 1, 8);
            Assert.Equal(expected, moved.Select(id => achievements.GetAchievement(id).Progress));
            Assert.Equal(expected, moved.Select(id => onServer.First(a => a.AchievementID == id).Progress));
        }

        [Fact]
        public void AchievementsReadBeforeALoginLeaveTheSavedProgress()
        {
            Get<AchievementService>().GetAchievement("jumper").Add(8, false, true);

            // The next start reads them before any login.
            GlobalServiceLocator.Instance.Dispose();
            // Disposing the locator and resetting the loop act as a new start; the next Get builds
            // the services afresh.
            PlayerLoop.Reset();
            bool? retrieved = null;
            Get<AchievementService>().RetrieveAchievements((success, error, progress) => retrieved = success);
            RunUntil(() => retrieved != null);

            // Without a login the retrieval fails, and the 8 saved locally must survive it.
            Assert.False(retrieved);
            Assert.Equal(8, Get<AchievementService>().GetAchievement("jumper").Progress);
        }

        [Fact]
        public void ProgressPastTheGoalStopsThereAndItsClaimRowPaysTheReward()
        {
            Login("anna", "secret1");
            Achievement jumper = Get<AchievementService>().GetAchievement("jumper");
            jumper.Add(8, false, true);
            RunUntil(() => Get<AchievementService>().Server.GetQueuedIncrementsUpdates("jumper") == 0);
            jumper.Add(5, false, true);
            // 8 then 5 would make 13, but the goal of 10 caps it; the value is read right after
            // the second Add.
            int progress = jumper.Progress;
            RunUntil(() => Get<AchievementService>().Server.GetQueuedIncrementsUpdates("jumper") == 0);

            string output = StartTests.RunStart("wait 0.1\nclick achievementsButton\nwait 0.3\ntexts\nclick claimButton\nwait 0.5\nclick nextButton\nitem coin\nquit\n").Replace("\r", "");

            Assert.Equal(10, progress);
            // The row shows the capped 10/10 and the reward of 50 that the claim then pays.
            Assert.Contains("title: Jumper\ndescription: Jump 10 times\nprogress: 10/10\nrewardAmount: 50\nclaimLabel: Claim\n", output);
            Assert.Contains("coin: 50\n", output);
        }

        [Fact]
        public void AClaimedAchievementRewardIsKeptOnceWhenTheProgressIsRetrievedAgain()
        {
            Login("anna", "secret1");
            Get<AchievementService>().GetAchievement("jumper").Add(10, false, true);
            RunUntil(() => Get<AchievementService>().Server.GetQueuedIncrementsUpdates("jumper") == 0);
            StartTests.RunStart("wait 0.1\nclick achievementsButton\nwait 0.3\nclick claimButton\nwait 0.5\nclick nextButton\nquit\n");
            // The same packet object is counted again after the retrievals, so saved entries are
            // compared before and after.
            DataPacket saved = Get<LocalDataManager>().GetDataPacket("rewardData", true);
            int entries = saved.GetDataContainerArray("data").Length;

            // Two retrievals, so a claimed reward is not re-added on either one.
            for (int i = 0; i < 2; i++)
            {
                AchievementServerData[] progress = null;
                Get<AchievementService>().RetrieveAchievements((success, error, data) => progress = data);
                RunUntil(() => progress != null);
            }

            Assert.Equal(entries, saved.GetDataContainerArray("data").Length);
        }

        [Fact]
        public void AnEndedTournamentShowsTheCompletedPopupOnTheMenuAndItsRankRewardIsClaimed()
        {
            // The tournament ends 1.5 s from now: the run's score goes in before the end, and the
            // Sleep below passes it.
            server.Tournaments[1] = server.Tournaments[1] with { end = DateTime.UtcNow.AddSeconds(1.5) };
            Login("anna", "secret1");
            RetrieveTournaments();
            PlayRun(3);
            // Waits in real time, not frames, because the end is a wall-clock time.
            System.Threading.Thread.Sleep(1500);
            RetrieveRewards();

            string output = StartTests.RunStart("wait 0.3\nstate\ntexts\nclick claimButton\nwait 0.5\nclick nextButton\nitem coin\nquit\n").Replace("\r", "");

            Assert.Contains("Startup: MainMenu\nTournamentCompleted: TournamentCompleted\n", output);
            // Rank 1 with PlayRun's 3 coins, and the 100 that the claim adds to the inventory.
            Assert.Contains("tournamentTitle: Coin tournament\nrankText: 1\nplayerName: anna\nscore: 3\nquantity: 100\n", output);
            Assert.Contains("coin: 100\n", output);
        }

        /// <summary>Starts the flow as the program does and joins this tournament from its entry on the tournaments screen; the flow's layer, in the run.</summary>
        private static LayerActivator JoinFromTheTournamentsScreen(string tournamentID)
        {
            LayerActivator game = new GameObject("FlowLayerStack").AddComponent<FlowLayerStack>().Activator
                .PushStateMachine(Resources.Load<StateMachineData>("Flow/Startup"), true, true, true);
            // Tournaments are fetched only once the menu is up, so the screen opened next lists
            // them.
            RunUntil(() => game.CurrentState.Name == "MainMenu");
            RetrieveTournaments();
            HostPointer.Click(GameObject.Find("tournamentsButton"));
            // Waits until this tournament's entry exists, since entries are built after the screen
            // opens.
            RunUntil(() => UnityEngine.Object.FindObjectsOfType<TournamentOverviewEntryV4>().Any(e => e.Tournament.ID == tournamentID));
            HostPointer.Click(UnityEngine.Object.FindObjectsOfType<TournamentOverviewEntryV4>().First(e => e.Tournament.ID == tournamentID).GetComponentInChildren<StickyButton>().gameObject);
            // One frame lets the entry's screen open before joinButton is looked up by name.
            PlayerLoop.RunFrame();
            HostPointer.Click(GameObject.Find("joinButton"));
            RunUntil(() => game.CurrentState.Name == "Game");
            return game;
        }

        /// <summary>A bird placed apart from the player, so only the touches the test tells of meet it.</summary>
        private static GameObject Bird(Player player)
        {
            GameObject bird = UnityEngine.Object.Instantiate(Get<EnemyLibrary>().GetPrefab(EnemyType.BIRD), player.transform.position + Vector3.up * 3f, Quaternion.identity);
            // One frame lets the new bird start before any contact is made with it.
            PlayerLoop.RunFrame();
            return bird;
        }

        private static void RunSeconds(float seconds)
        {
            // Rounds up so at least the asked time passes: with a FrameTime of 0.02, 1.2 s is 60
            // frames and 1.21 s is 61.
            PlayerLoop.RunFrames(Mathf.CeilToInt(seconds / PlayerLoop.FrameTime));
        }

        /// <summary>A run that picks up this many coins, its end submitting them as the Game state does.</summary>
        private void PlayRun(int coins, bool submitted = true)
        {
            // Tournaments are fetched before the submit scope starts, so a tournament joined just
            // before is among them.
            RetrieveTournaments();
            int before = submissions;
            var submit = Get<TournamentSubmitScopedService>();
            submit.Start();
            // Logged between Start and Stop, so Stop ends the run with these coins.
            Get<StatLogger>().Log("CoinsPickedUp", "SessionScoreType", coins);
            submit.Stop();
            // Reset so the next run starts from zero; sums across runs come from the board.
            Get<StatLogger>().ResetAllStatsOfType("SessionScoreType");
            // With submitted false, the wait ends at once.
            RunUntil(() => submissions > before || !submitted);
        }

        private static void RetrieveRewards()
        {
            bool? retrieved = null;
            Get<IRewardService>().RetrieveAvailableRewards((success, error, rewards) => retrieved = success);
            RunUntil(() => retrieved == true);
        }

        private static HighscoreData GetScores(string leaderboardID)
        {
            HighscoreData scores = null;
            // ignoreCache makes every read go to the server, so an earlier read cannot hide newer
            // scores.
            Get<ScoreService>().GetScores(leaderboardID, (success, error, score) => scores = score, ignoreCache: true);
            RunUntil(() => scores != null);
            return scores;
        }

        private static Tournament[] RetrieveTournaments()
        {
            bool? retrieved = null;
            Get<TournamentService>().RetrieveTournaments((success, error) => retrieved = success);
            RunUntil(() => retrieved == true);
            return Get<TournamentService>().Tournaments;
        }

        private void Login(string username, string password)
        {
            Register(username, password);
            bool? loggedIn = null;
            Get<WeaveLoginService>().PerformWeaveLoginRequest(username, password, false, (success, silent, error, auth) => loggedIn = success);
            // Another user's login after the first restarts the app with his own data, logged in from its start.
            RunUntil(() => loggedIn == true || Get<WeaveLoginService>().IsLoggedIn);
            // Removing the handler before adding it keeps only one when Login runs again, so each
            // submission counts once.
            Get<ScoreService>().ScoreSubmittedEvent -= OnScoreSubmitted;
            Get<ScoreService>().ScoreSubmittedEvent += OnScoreSubmitted;
        }

        private void OnScoreSubmitted(string leaderboardID, int score, UserScore returnScore)
        {
            submissions++;
        }

        private static void Logout()
        {
            bool? loggedOut = null;
            Get<WeaveLoginService>().Logout((success, error) => loggedOut = success);
            // Waits for any answer; whether the logout succeeded is not checked.
            RunUntil(() => loggedOut != null);
        }
    }
}
