using System;
using System.Collections.Generic;
using System.Net.Http;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;
using WeaveServer;
using Xunit;

namespace Game.Tests
{
    public class WeaveTests : WeaveServerTest
    {
        [Fact]
        public void ALoggedInPlayersScoreGoesToTheServerAndComesBackRanked()
        {
            Register("anna", "secret1");
            // A fresh random board name keeps the board free of other scores, so the one submitted
            // score must rank first.
            string board = "board" + Guid.NewGuid().ToString("N");
            // The board must be known to the leaderboard configuration before scores can be
            // submitted to it or read from it.
            Get<LeaderboardConfigurationService>().AddLeaderboardConfigData(new LeaderboardConfigData(board, board, true, false));
            // Null means the login callback has not run yet. RunUntil waits for it to become true
            // or false.
            bool? loggedIn = null;
            Get<WeaveLoginService>().PerformWeaveLoginRequest("anna", "secret1", false, (success, silent, error, auth) => loggedIn = success);
            RunUntil(() => loggedIn != null);
            UserScore submitted = null;
            HighscoreData scores = null;

            // The score is submitted only after login has finished, so it is sent as anna's.
            Get<ScoreService>().SubmitScore(board, 42, (success, error, userScore) => submitted = userScore);
            RunUntil(() => submitted != null);
            // ignoreCache makes the service ask the server again rather than reuse a stored
            // result.
            Get<ScoreService>().GetScores(board, (success, error, score) => scores = score, ignoreCache: true);
            RunUntil(() => scores != null);

            Assert.True(loggedIn);
            Assert.Equal("anna", Get<WeaveLoginService>().AuthData.User.FirstName);
            Assert.Equal(1, submitted.Rank);
            Assert.Equal(42, scores.UserScore.Score);
            Assert.Equal("anna", scores.Scores[0].User.FirstName);
        }

        [Fact]
        public void ServerErrorsAndMissingLoginsComeBackAsTheClientsErrors()
        {
            Register("anna", "secret1");
            var errors = new List<string>();
            // A wrong password must come back as AUTHENTICATION_FAILED.
            Get<WeaveLoginService>().PerformWeaveLoginRequest("anna", "wrong-password", false, (success, silent, error, auth) => errors.Add(error.ErrorType));
            RunUntil(() => errors.Count == 1);
            // Since that login failed, claiming a coupon must report NOT_LOGGED_IN.
            Get<CouponService>().ClaimCoupon("WELCOME", (success, error, coupon) => errors.Add(error.ErrorType));
            RunUntil(() => errors.Count == 2);
            server.FailingEndpoint = "rules";
            // The handler is subscribed before RetrieveRules so the failure event cannot be
            // missed.
            Get<RuleService>().RulesRetrievedEvent += (success, changed, error) => errors.Add(error.ErrorType);
            Get<RuleService>().RetrieveRules();
            // Waiting for each count in turn fixes the order of the list compared below.
            RunUntil(() => errors.Count == 3);

            Assert.Equal(new[] { "AUTHENTICATION_FAILED", "NOT_LOGGED_IN", "SERVER_ERROR" }, errors);
            // A failed retrieval keeps the rules the service started from (the bundled defaults).
            Assert.True(Get<RuleService>().GetBoolRule("canExitWeaveSocialFlow", false).Value);
        }

        [Fact]
        public void ANewUserLoggingInAfterAnotherStartsEmptyAndTheFirstGetsHisOwnDataBack()
        {
            Register("anna", "secret1");
            Register("bert", "secret2");
            // The skip-intro key is stored before the program starts, and the script below never
            // clicks a skip button.
            PlayerPrefs.SetInt(Game.SkipIntroRule.SKIP_INTRO_KEY, 1);
            bool? loggedIn = null;
            Get<WeaveLoginService>().PerformWeaveLoginRequest("anna", "secret1", false, (success, silent, error, auth) => loggedIn = success);
            RunUntil(() => loggedIn != null);
            // Anna's data: 40 coins and a stat of 5, saved before the user switches.
            Get<Game.InventoryService>().AttemptAddItemQuantity("coin", 40, new ItemGainData("TEST"));
            Get<Sticky.Utils.Tracking.StatLogger>().Log("LADY_1", "TotalKissesReceived", 5f);
            Get<Sticky.Utils.Tracking.StatLogger>().Save();
            // Opens the social screen and its profile tab, then logs out. The waits give each
            // screen time to appear.
            string logOut = "click socialButton\nwait 0.3\nclick profileTab\nwait 0.3\nclick editProfileButton\nclick logoutButton\nwait 0.3\n";

            // Logs in as bert and prints his coin count and stat, then logs back in as anna and
            // prints hers.
            string output = StartTests.RunStart("wait 0.2\n" + logOut + "click loginButton\ntype accountID bert\ntype password secret2\nclick button\nwait 1\nitem coin\nstat TotalKissesReceived\n"
                + logOut + "click loginButton\ntype accountID anna\ntype password secret1\nclick button\nwait 1\nitem coin\nstat TotalKissesReceived\nquit\n").Replace("\r", "");

            // Splitting on the switch message gives the text before any switch plus one piece for
            // each of the two switches.
            string[] users = output.Split("Switched user from ");
            Assert.Equal(3, users.Length);
            Assert.StartsWith("1 to 2", users[1]);
            // Bert starts with no coins and a zero stat, so anna's data did not carry over.
            Assert.Contains("coin: 0\n", users[1]);
            Assert.Contains("TotalKissesReceived: total 0\n", users[1]);
            Assert.StartsWith("2 to 1", users[2]);
            // Logging anna back in brings back her 40 coins and stat total of 5.
            Assert.Contains("coin: 40\n", users[2]);
            Assert.Contains("TotalKissesReceived: total 5\n", users[2]);
        }
    }
}
