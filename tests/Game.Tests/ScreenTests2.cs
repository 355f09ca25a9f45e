using Xunit;

namespace Game.Tests
{
    public class ScreenTests2 : WeaveServerTest
    {
        [Fact]
        public void TheTournamentsButtonListsTheServersTournamentAndBackReturnsToTheMenu()
        {
            string output = StartTests.RunStart("wait 1\nclick skipButton\nclick tournamentsButton\nwait 0.1\ntexts\nclick backButton\nstate\nquit\n").Replace("\r", "");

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
    }
}
