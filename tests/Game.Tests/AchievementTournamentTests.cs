using System;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Score;
using Sticky.Utils.Tracking;
using Sticky.Utils.Weave;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AchievementTournamentTests : WeaveServerTest
    {
        // The scores the server has taken.
        private int submissions;

        public AchievementTournamentTests()
        {
            PlayerPrefs.SetInt(SkipIntroRule.SKIP_INTRO_KEY, 1);
        }

        [Fact]
        public void ARunCompletesAnAchievementWhoseBannerShowsOnTheMenuAndWhoseRewardIsClaimedIntoTheInventory()
        {
            Login("anna", "secret1");

            string output = StartTests.RunStart("wait 0.1\nclick playButton\ntouch player01(Clone) Water\nclick menuButton\nwait 0.3\ntexts\nplay achievementBanner SlideOut\nclick achievementsButton\nwait 0.3\nclick claimButton\nwait 0.5\nstate\nclick nextButton\nitem coin\nquit\n").Replace("\r", "");

            Assert.Contains("achievementBannerTitle: First run\nachievementBannerProgress: 1/1\n", output);
            Assert.Contains("Startup: Achievements\nClaimReward: ClaimReward\n", output);
            Assert.Contains("coin: 20\n", output);
        }

        [Fact]
        public void JoiningTheDailyTournamentFromItsScreenTakesTheFeeAndStartsARun()
        {
            Login("anna", "secret1");
            Get<InventoryService>().AttemptAddItemQuantity("coin", 15, new ItemGainData("TEST"));

            string output = StartTests.RunStart("wait 0.1\nclick tournamentsButton\nwait 0.3\nclick button\ntexts\nclick joinButton\nwait 0.5\nstate\nitem coin\nquit\n").Replace("\r", "");

            Assert.Contains("title: Daily tournament\n", output);
            Assert.Contains("joinButton: Join 10\n", output);
            Assert.Contains("> state\nStartup: Game\n", output);
            Assert.Contains("coin: 5\n", output);
            Assert.True(Get<TournamentService>().GetTournament("daily").ActiveLeaderboard.EntryFeePaid);
        }

        [Fact]
        public void JoiningWithoutTheFeeIsRefusedAndTakesNothing()
        {
            Login("anna", "secret1");
            Get<InventoryService>().AttemptAddItemQuantity("coin", 9, new ItemGainData("TEST"));
            Tournament daily = RetrieveTournaments().First(t => t.ID == "daily");
            var joined = new List<bool>();

            Get<JoinTournamentService>().TryJoinTournament(daily, daily.AvailableLeaderboard, joined.Add);

            Assert.Equal(new[] { false }, joined);
            Assert.False(daily.AvailableLeaderboard.EntryFeePaid);
            Assert.Equal(9, Get<InventoryService>().GetItemQuantity("coin"));
        }

        [Fact]
        public void BothPlayersRunsAddUpAndRankOnTheCoinTournamentsBoard()
        {
            Login("anna", "secret1");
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
            server.Tournaments[1] = ("coins", "coins", "MostCoinsDuringTourney", 1, "coin", 1, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddDays(1));
            Login("anna", "secret1");
            Get<InventoryService>().AttemptAddItemQuantity("coin", 1, new ItemGainData("TEST"));
            Tournament coins = RetrieveTournaments().First(t => t.ID == "coins");

            PlayRun(3, false);
            bool outside = GetScores("coins-board").Scores.Length == 0;
            bool? joined = null;
            Get<JoinTournamentService>().TryJoinTournament(coins, coins.AvailableLeaderboard, success => joined = success);
            RunUntil(() => joined == true);
            PlayRun(2);

            Assert.True(outside);
            Assert.Equal(2, GetScores("coins-board").UserScore.Score);
        }

        [Fact]
        public void AnAchievementIsCompletedAndRewardedOnce()
        {
            Login("anna", "secret1");
            var completed = new List<string>();
            Get<AchievementService>().AchievementCompletedEvent += (achievement, fromServer) => completed.Add(achievement.AchievementID);
            Get<AchievementTrackerService>();

            bool sent = false;
            Get<AchievementService>().AchievementCompletionProcessedOnServerEvent += achievement => sent = true;
            Get<GlobalEvents>().Invoke(new GameStartedEvent());
            Get<GlobalEvents>().Invoke(new GameStartedEvent());
            RunUntil(() => sent);
            RetrieveRewards();

            Assert.Equal(new[] { "firstRun" }, completed);
            Assert.Single(Get<IRewardService>().GetCachedUnclaimedRewards().Where(r => r.AchievementID == "firstRun"));
        }

        [Fact]
        public void AnEndedTournamentShowsTheCompletedPopupOnTheMenuAndItsRankRewardIsClaimed()
        {
            server.Tournaments[1] = ("coins", "coins", "MostCoinsDuringTourney", 1, string.Empty, 0, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddSeconds(1.5));
            Login("anna", "secret1");
            RetrieveTournaments();
            PlayRun(3);
            System.Threading.Thread.Sleep(1500);
            RetrieveRewards();

            string output = StartTests.RunStart("wait 0.3\nstate\ntexts\nclick claimButton\nwait 0.5\nclick nextButton\nitem coin\nquit\n").Replace("\r", "");

            Assert.Contains("Startup: MainMenu\nTournamentCompleted: TournamentCompleted\n", output);
            Assert.Contains("tournamentTitle: Coin tournament\nrankText: 1\nplayerName: anna\nscore: 3\nquantity: 100\n", output);
            Assert.Contains("coin: 100\n", output);
        }

        /// <summary>A run that picks up this many coins, its end submitting them as the Game state does.</summary>
        private void PlayRun(int coins, bool submitted = true)
        {
            RetrieveTournaments();
            int before = submissions;
            var submit = Get<TournamentSubmitScopedService>();
            submit.Start();
            Get<StatLogger>().Log("CoinsPickedUp", "SessionScoreType", coins);
            submit.Stop();
            Get<StatLogger>().ResetAllStatsOfType("SessionScoreType");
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
            RunUntil(() => loggedOut != null);
        }
    }
}
