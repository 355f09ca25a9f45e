/*
 * Runs the game's tournament features against the StandInServer that the base class starts. The
 * features covered are joining, slot unlock levels, a scripted play run, moving an offline best
 * onto the server, refreshing, end events and rewards. Server answers arrive on other threads, so
 * each asynchronous call is followed by RunUntil, which pumps frames until a callback flag is set.
 * Login registers and signs in the same user each time. RetrieveTournaments waits for the
 * tournament list and then returns the tournaments grouped per slot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;
using WeaveServer;
using Xunit;

namespace Game.Tests
{
    public class TournamentTests : WeaveServerTest
    {
        [Fact]
        public void ALoggedInPlayerJoinsTheServersTournamentOnce()
        {
            Login();
            // Index [0][0] takes the first tournament of slot 0, paired with its leaderboard.
            Tournament tournament = RetrieveTournaments()[0][0].Key;
            TimedLeaderboardConfigData leaderboard = tournament.AvailableLeaderboard;
            var joined = new List<bool>();
            // Grants exactly the entry fee in coins, so the first join can pay it.
            Get<InventoryService>().AttemptAddItemQuantity("coin", leaderboard.EntryFeeQuantity, new ItemGainData("TEST"));

            Get<JoinTournamentService>().TryJoinTournament(tournament, leaderboard, joined.Add);
            RunUntil(() => joined.Count == 1);
            // The second join is answered at once with false, since the fee is already paid.
            Get<JoinTournamentService>().TryJoinTournament(tournament, leaderboard, joined.Add);

            Assert.Equal(new[] { true, false }, joined);
            Assert.True(leaderboard.EntryFeePaid);
            Assert.Equal("Daily tournament", Get<TournamentHelper>().GetTournamentConfig(tournament).GetUpdatedTitle(tournament.MetaData).Value);
        }

        [Fact]
        public void AGuestCannotJoinAndASlotOpensOnlyAtItsLevel()
        {
            // Raises slot 0's unlock level to 3 before the rules are fetched, so the retrieved
            // rules include it.
            server.Rules.Add(("TournamentSlot0UnlockLevel", "3", 1));
            bool? rulesRetrieved = null;
            Get<RuleService>().RulesRetrievedEvent += (success, changed, error) => rulesRetrieved = success;
            Get<RuleService>().RetrieveRules();
            RunUntil(() => rulesRetrieved != null);
            Tournament tournament = RetrieveTournaments()[0][0].Key;
            var joined = new List<bool>();

            // No login is done here, so this join runs as a guest and is refused without taking
            // the fee.
            Get<JoinTournamentService>().TryJoinTournament(tournament, tournament.AvailableLeaderboard, joined.Add);

            Assert.Equal(new[] { false }, joined);
            Assert.False(tournament.AvailableLeaderboard.EntryFeePaid);
            Assert.Equal(3, Get<TournamentHelper>().GetLevelRequiredToUnlockTourneySlot(tournament));
            // Level 3 takes the second progress level's 30 kisses; none are earned yet.
            Assert.Equal(30, Get<TournamentHelper>().GetRemainingKissesRequiredToUnlockTourneySlot(tournament));
            Assert.False(Get<TournamentHelper>().CheckIsSlotUnlocked(tournament));
            Assert.False(Get<TournamentSlotUnlockService>().HasTournamentSlotsToUnlock);
        }

        [Fact]
        public void ALoggedInPlayersFreeRunPastOnboardingListsTheDefaultTournamentsBoardOnItsResult()
        {
            Login();
            // Marks onboarding as finished, so the scripted run goes straight to play.
            Get<OnboardingService>().SetStep(OnboardingStep.Finish);

            // The script skips, starts play, taps the screen, waits for the result screen and
            // prints its texts. Removing carriage returns keeps the matches below independent of
            // line endings.
            string output = StartTests.RunStart("wait 1\nclick skipButton\nclick playButton\nwait 0.1\ntap 540 900\nwait 5\nplay canvas IdleInScreen\nwait 2\ntexts\nquit\n").Replace("\r", "");

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("objectiveText: Free play tournament\n", output);
            // The run scored 1 and placed the logged-in user first on the default tournament
            // board.
            Assert.Contains("rankText: 1\nplayerName: anna\nscore: 1\n", output);
        }

        [Fact]
        public void AnOfflineBestMovesOntoTheDefaultTournamentsBoardOnceTheTournamentsAreRetrieved()
        {
            Login();
            // The best of a run before the server's tournaments were known.
            Get<ScoreService>().SubmitScore(GameScoreService.DEFAULT_LEADERBOARD_ID, 5, (success, error, score) => { });

            // Starting the game retrieves the tournaments, and that retrieval sends the stored
            // best to the server.
            StartTests.RunStart("wait 1\nquit\n");

            using (var client = new HttpClient())
            {
                Assert.Contains("\"score\":5,\"user\":{\"id\":1,\"username\":\"anna\"", client.GetStringAsync(server.URL + "/apps/game/leaderboards/DefaultTournament-board/scores").Result);
            }
            // Once the best is on the server, the local score is cleared and -1 is returned.
            Assert.Equal(-1, Get<ScoreService>().GetLocalScore(GameScoreService.DEFAULT_LEADERBOARD_ID));
        }

        [Fact]
        public void RetrievingOneTournamentAgainKeepsTheOthers()
        {
            RetrieveTournaments();
            int retrieved = Get<TournamentService>().Tournaments.Length;
            bool? again = null;

            // Refetches only the daily tournament for a window of one day either side of now.
            Get<TournamentService>().RetrieveTournamentDataByDate("daily", DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddDays(1), (success, error) => again = success);
            RunUntil(() => again == true);

            // More than one tournament is needed; otherwise keeping the count would not show the
            // others survived.
            Assert.True(retrieved > 1);
            Assert.Equal(retrieved, Get<TournamentService>().Tournaments.Length);
        }

        [Fact]
        public void AnEndedTournamentTellsWhetherThePlayerTookPartInIt()
        {
            // The daily tournament has an entry fee that is not paid; the coins tournament is free.
            server.Tournaments[0] = server.Tournaments[0] with { end = DateTime.UtcNow.AddSeconds(1.5) };
            server.Tournaments[1] = server.Tournaments[1] with { end = DateTime.UtcNow.AddSeconds(1.5) };
            var ended = new Dictionary<string, bool>();
            Get<TournamentService>().TournamentEndedEvent += (tournament, participated) => ended[tournament.ID] = participated;

            RetrieveTournaments();
            RunUntil(() => ended.Count == 2);

            Assert.False(ended["daily"]);
            // The coins tournament counts as taken part in, since it has no entry fee to pay.
            Assert.True(ended["coins"]);
        }

        [Fact]
        public void TheRewardsOfARankMatchedTwiceByOneItemAreTheSameEachTimeTheyAreAskedFor()
        {
            // Adds a reward row for coin with quantity 10.
            server.TournamentRewards.Add((1, 3, "coin", 10));
            TimedLeaderboardConfigData leaderboard = RetrieveTournaments()[0][0].Value;

            // The result of this first call is discarded; it only checks that asking again returns
            // the same items.
            leaderboard.GetRewardItemsForRankAndScoreIncludingVaultRewards(1, 0);
            List<WeaveItem> rewards = leaderboard.GetRewardItemsForRankAndScoreIncludingVaultRewards(1, 0);

            // The expected 110 shows that the coin rewards for rank 1 merge into a single item.
            Assert.Equal(new[] { new WeaveItem("coin", 110) }, rewards);
        }

        private Dictionary<int, List<KeyValuePair<Tournament, TimedLeaderboardConfigData>>> RetrieveTournaments()
        {
            bool? retrieved = null;
            // Waits for a successful answer before grouping, because the per-slot lists come from
            // the retrieved data.
            Get<TournamentService>().RetrieveTournaments((success, error) => retrieved = success);
            RunUntil(() => retrieved == true);
            return Get<TournamentHelper>().GetAvailableTournamentsPerSlot();
        }

        private void Login()
        {
            // Registers through the server's HTTP endpoint before logging in; RunUntil then waits
            // for the login to succeed.
            Register("anna", "secret1");
            bool? loggedIn = null;
            Get<WeaveLoginService>().PerformWeaveLoginRequest("anna", "secret1", false, (success, silent, error, auth) => loggedIn = success);
            RunUntil(() => loggedIn == true);
        }
    }
}
