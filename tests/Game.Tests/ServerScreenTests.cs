/*
 * Runs the game against the server set up by WeaveServerTest and checks the screens that show its
 * data: tournaments, achievements and the kiss leaderboard. Each test scripts the menu through
 * StartTests.RunStart and reads the printed texts and states. The leaderboard test seeds scores
 * through SubmitKisses and reads the list view's rows directly.
 */
using System.Linq;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ServerScreenTests : WeaveServerTest
    {
        [Fact]
        public void TheTournamentsButtonListsTheServersTournamentAndBackReturnsToTheMenu()
        {
            string output = StartTests.RunStart("wait 1\nclick skipButton\nclick tournamentsButton\nwait 0.1\ntexts\nclick backButton\nstate\nquit\n").Replace("\r", "");

            // The tournaments screen must show the active tab's label and the daily tournament's
            // title and objective from the server.
            Assert.Contains("activeToggle: Active (11)\n", output);
            Assert.Contains("title: Daily tournament\nobjective: Climb the highest in one run\n", output);
            Assert.Contains("> state\nStartup: MainMenu\n", output);
        }

        [Fact]
        public void TheAchievementsButtonShowsEachAchievementsProgress()
        {
            string output = StartTests.RunStart("wait 0.1\nclick skipButton\nclick achievementsButton\nstate\ntexts\nquit\n").Replace("\r", "");

            Assert.Contains("Startup: Achievements\n", output);
            Assert.Contains("title: Jumper\ndescription: Jump 10 times\nprogress: 0/10\n", output);
        }

        [Fact]
        public void TheKissBooksLeaderboardTabListsThePlayersByTheirKissesWithTheirRanks()
        {
            SubmitKisses("anna", 5);
            SubmitKisses("bert", 12);
            SubmitKisses("carl", 8);

            string output = StartTests.RunStart("wait 0.1\nclick skipButton\nclick kissButton\nwait 0.3\nclick leaderboardTabButton\nwait 0.5\nquit\n");
            Transform content = Object.FindObjectOfType<BookLeaderboardListView>().transform.Find("content");
            // Only children carrying a ScoreRewardElementV4 are rows; each row becomes its texts
            // joined by spaces, in child order.
            string[] rows = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i)).Where(row => row.GetComponent<ScoreRewardElementV4>() != null)
                .Select(row => string.Join(" ", row.GetComponentsInChildren<Text>().Select(text => text.text))).ToArray();

            // The transcript is also checked for any exception printed while the tab loaded.
            Assert.DoesNotContain("Exception", output);
            // Rows come highest kisses first, ranked from 1: 12, then 8, then 5.
            Assert.Equal(new[] { "1 bert 12", "2 carl 8", "3 anna 5" }, rows);
        }

        /// <summary>This user, registered and logged in on a device of his own, sends these kisses to the kiss leaderboard.</summary>
        private void SubmitKisses(string username, int kisses)
        {
            Register(username, "secret1");
            StartOnANewDevice();
            bool? loggedIn = null;
            // The login is not remembered, and the wait ends on success only.
            Get<WeaveLoginService>().PerformWeaveLoginRequest(username, "secret1", false, (success, silent, error, auth) => loggedIn = success);
            RunUntil(() => loggedIn == true);
            bool? submitted = null;
            // The score goes to the kiss leaderboard under the user just logged in.
            Get<ScoreService>().SubmitScore(GameScoreService.KISS_LEADERBOARD_ID, kisses, (success, error, score) => submitted = success);
            RunUntil(() => submitted == true);
        }
    }
}
