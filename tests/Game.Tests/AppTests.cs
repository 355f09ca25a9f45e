/*
 * Runs the app's start through scripted commands and direct service calls against the
 * WeaveServerTest server, then checks the printed output and the services' state. Outputs are
 * matched on the lines printed by commands such as sounds, state, texts and item. Some tests
 * restart the app by disposing the global service locator and resetting the player loop; the next
 * Get then builds the services anew, while prefs and saved data carry over. Helpers turn
 * asynchronous calls into waits on nullable flags polled by RunUntil.
 */
using System;
using System.Linq;
using Sticky.Utils.Notifications;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Music and sounds, the result's permission prompt and reminders, the ad button, the app's pause and quit
    /// and the Weave test bench, through the start and the stand-in server.
    /// </summary>
    public class AppTests : WeaveServerTest
    {
        public AppTests()
        {
            // Set in the constructor so it holds before each test, as xUnit builds a new instance
            // per test.
            PlayerPrefs.SetInt(SkipIntroRule.SKIP_INTRO_KEY, 1);
        }

        [Fact]
        public void TheMenusMusicGivesWayToTheRunsAndAJumpPlaysItsSound()
        {
            // Splitting on the command's echo leaves the text before it at index 0, then one part
            // per sounds print: the menu after a second, the run after play, then after a tap.
            string[] sounds = StartTests.RunStart("wait 1\nsounds\nclick playButton\nwait 0.3\nsounds\ntap 540 900\nsounds\nquit\n").Replace("\r", "").Split("> sounds\n");

            Assert.StartsWith("music: music-menu\n[", sounds[1]);
            Assert.StartsWith("music: music-ingame\n", sounds[2]);
            // No jump sound before the tap, so the one seen later comes from the jump.
            Assert.DoesNotContain("JUMP: jump\n", sounds[2]);
            Assert.Contains("JUMP: jump\n", sounds[3]);
        }

        [Fact]
        public void NoSoundPlaysOnceSoundIsOffInTheSettings()
        {
            string output = StartTests.RunStart("wait 0.1\nclick settingsButton\nclick soundButton\nclick soundButton\nclick closeButton\nclick playButton\nwait 0.3\ntap 540 900\nsounds\nstat SessionScoreType Times_Jumped\nquit\n").Replace("\r", "");

            // The sounds print starts straight with [, with no music line, while the jump stat
            // shows the tap still made a jump.
            Assert.Contains("> sounds\n[", output);
            Assert.Contains("Times_Jumped of type SessionScoreType: 1\n", output);
        }

        [Fact]
        public void AnAllowedPromptAfterATournamentRunSchedulesItsReminders()
        {
            TimedLeaderboardConfigData leaderboard = PlayForTheServersTournament();

            // NextEvent ends the run; going to the menu brings up the permission prompt over
            // Result, and allowButton grants it.
            string output = StartTests.RunStart("wait 0.1\nclick playButton\nevent NextEvent\nwait 0.1\nclick menuButton\nstate\nclick allowButton\nwait 0.1\nstate\nquit\n").Replace("\r", "");

            Assert.Contains("Startup: Result\nNotificationPermission: NotificationPermission\n", output);
            Assert.Contains("> state\nStartup: MainMenu\n", output);
            Assert.True(Get<LocalNotificationService>().NativePermissionGranted);
            // Both reminder kinds use the leaderboard ID as their custom ID, and must come in this
            // order.
            Assert.Equal(new[] { "TourneyRewardAvailable", "TourneyRewardStillAvailable" },
                Get<LocalNotificationService>().ScheduledNotifications.Where(n => n.CustomID == leaderboard.LeaderboardID).Select(n => n.LocalNotificationType));
        }

        [Fact]
        public void ARefusedPermissionSchedulesNothingAndIsNotAskedAgain()
        {
            PlayForTheServersTournament();
            // A static setting, restored in finally so later tests get permission allowed again.
            PhoneNotificationCenter.PlayerAllows = false;
            try
            {
                // After the refusal, the next run's end raises no prompt, so gachaponButton can be
                // clicked and state shows Gachapon.
                string output = StartTests.RunStart("wait 0.1\nclick playButton\nevent NextEvent\nwait 0.1\nclick playAgainButton\nclick allowButton\nwait 0.1\nevent NextEvent\nwait 0.1\nclick gachaponButton\nstate\nquit\n").Replace("\r", "");

                Assert.Contains("> state\nStartup: Gachapon\n", output);
            }
            finally
            {
                PhoneNotificationCenter.PlayerAllows = true;
            }
            Assert.True(Get<LocalNotificationService>().DontAskAgain);
            Assert.Empty(Get<LocalNotificationService>().ScheduledNotifications);
        }

        [Fact]
        public void AClaimedTournamentRewardCancelsItsReminders()
        {
            // The tournaments of the last day come to the client, so it hears that the ended one's rewards are given.
            server.Rules.Add(("TournamentReceiveAmountOfDaysFrom", "1", 1));
            // Ends 1.5 s from now, so the score goes in before the end and the Sleep below passes
            // it.
            server.Tournaments[1] = server.Tournaments[1] with { end = DateTime.UtcNow.AddSeconds(1.5) };
            Register("anna", "secret1");
            Login();
            bool? rules = null;
            // Subscribed before RetrieveRules so the answer cannot be missed.
            Get<RuleService>().RulesRetrievedEvent += (success, changed, error) => rules = success;
            Get<RuleService>().RetrieveRules();
            RunUntil(() => rules != null);
            // Permission and the scheduler come before the score, so the submission schedules
            // reminders.
            Get<LocalNotificationService>().RequestNativePermission();
            Get<NotificationScheduler>();
            RetrieveTournaments();
            bool? submitted = null;
            Get<ScoreService>().SubmitScore("coins-board", 3, (success, error, score) => submitted = success);
            RunUntil(() => submitted != null);
            // Each board with a score gets two reminders.
            Assert.Equal(2, Reminders("coins-board"));

            System.Threading.Thread.Sleep(1500);
            RetrieveTournaments();
            bool? retrieved = null;
            Get<RewardService>().RetrieveAvailableRewards((success, error, rewards) => retrieved = success);
            RunUntil(() => retrieved == true);
            // Still two after the rewards are fetched; only the claim cancels them.
            Assert.Equal(2, Reminders("coins-board"));
            RewardClaimData reward = Get<RewardService>().GetCachedUnclaimedRewards().Single(r => r.LeaderboardID == "coins-board");
            bool? claimed = null;
            Get<RewardService>().ClaimReward(reward.Rewards[0].RewardID, (success, error, claim) => claimed = success);
            RunUntil(() => claimed != null);

            Assert.True(claimed);
            Assert.Equal(0, Reminders("coins-board"));
        }

        [Fact]
        public void ATournamentsRemindersAreScheduledOnceAfterALaterStartsScore()
        {
            // An end at a fraction of a second that a timestamp of seconds does not hold to the tick.
            server.Tournaments[1] = server.Tournaments[1] with { end = DateTime.UtcNow.Date.AddDays(2).AddTicks(4422249) };
            Register("anna", "secret1");
            Login();
            Get<LocalNotificationService>().RequestNativePermission();
            Get<NotificationScheduler>();
            RetrieveTournaments();
            SubmitCoins();
            Assert.Equal(2, Reminders("coins-board"));

            // The next start schedules them from the saved tournaments, then hears the server's.
            Sticky.Utils.Services.GlobalServiceLocator.Instance.Dispose();
            // After this restart the scheduler is resolved before login, so it schedules from the
            // saved tournaments; the count must stay 2, not 4.
            PlayerLoop.Reset();
            Get<NotificationScheduler>();
            Login();
            RetrieveTournaments();
            SubmitCoins();

            Assert.Equal(2, Reminders("coins-board"));
        }

        [Fact]
        public void TheShopsAdButtonAnswersWithTheNoAdPopupAndGivesNoCoins()
        {
            string output = StartTests.RunStart("wait 0.1\nclick storeButton\nclick watchAdButton\nstate\nitem coin\nquit\n").Replace("\r", "");

            // The popup state is on the stack and no coins were added.
            Assert.Contains("NoAdAvailable: NoAdAvailable\n", output);
            Assert.Contains("coin: 0\n", output);
        }

        [Fact]
        public void TheTimePlayedIsKeptAcrossStarts()
        {
            StartTests.RunStart("wait 0.5\npause\nresume\nquit\n");
            // Read after the first start pauses, resumes and quits.
            float first = PlayerPrefs.GetFloat("TotalTimePlayed");
            Sticky.Utils.Services.GlobalServiceLocator.Instance.Dispose();
            PlayerLoop.Reset();
            StartTests.RunStart("wait 0.5\npause\n");

            // The upper bound leaves room for the start's own frames beyond the half second.
            Assert.InRange(first, 0.5f, 2f);
            // The second start adds at least another half second on top of the saved total.
            Assert.InRange(PlayerPrefs.GetFloat("TotalTimePlayed"), first + 0.5f, first + 2f);
        }

        [Fact]
        public void TheTestBenchsPanesReachTheServer()
        {
            // Gives the rules pane a value to print.
            server.Rules.Add(("coinsForAd", "75", 1));
            Register("anna", "secret1");
            Login();

            // Each pane is opened and used in turn: rules, a coupon, a score of 42 submitted and
            // read back, and a vault add of 30 then claimed; texts prints all the results.
            string output = StartTests.RunStart("wait 0.1\nscene WeaveTest\nclick rulesButton\nclick retrieveButton\nwait 0.5\nclick printButton\n"
                + "click couponsButton\ntype codeInput WELCOME\nclick redeemButton\nwait 0.5\n"
                + "click leaderboardsButton\ntype scoreInput 42\nclick submitButton\nwait 0.5\nclick retrieveButton\nwait 0.5\n"
                + "click vaultButton\ntype addInput 30\nclick addButton\nwait 0.5\nclick claimButton\nwait 0.5\ntexts\nquit\n").Replace("\r", "");

            Assert.Contains("coinsForAd : 75", output);
            Assert.Contains("Claiming succeeded", output);
            Assert.Contains("Submit success: True", output);
            Assert.Contains("name: anna\nscore: 42\n", output);
            Assert.Contains("Adding 30 success: True", output);
            Assert.Contains("Claiming vault success: True", output);
        }

        /// <summary>
        /// Logs anna in, makes the server's tournament the run's objective with a score in it, and ends the onboarding.
        /// </summary>
        private TimedLeaderboardConfigData PlayForTheServersTournament()
        {
            Register("anna", "secret1");
            Login();
            RetrieveTournaments();
            // The first tournament in the service's list, using its active or available board.
            Tournament tournament = Get<TournamentService>().Tournaments[0];
            TimedLeaderboardConfigData leaderboard = tournament.ActiveOrAvailableLeaderboard;
            Get<CurrentObjectiveService>().SetObjective(tournament, leaderboard);
            Get<OnboardingService>().SetStep(OnboardingStep.Finish);
            bool? submitted = null;
            // Submits a score of 10 to that board, so the tournament has one before the run.
            Get<ScoreService>().SubmitScore(leaderboard.LeaderboardID, 10, (success, error, score) => submitted = success);
            RunUntil(() => submitted != null);
            return leaderboard;
        }

        private static void SubmitCoins()
        {
            bool? submitted = null;
            Get<ScoreService>().SubmitScore("coins-board", 3, (success, error, score) => submitted = success);
            RunUntil(() => submitted != null);
        }

        private static int Reminders(string leaderboardID)
        {
            // Counts scheduled notifications whose custom ID is the board's ID, as the reminders
            // carry.
            return Get<LocalNotificationService>().ScheduledNotifications.Count(n => n.CustomID == leaderboardID);
        }

        private static void RetrieveTournaments()
        {
            bool? retrieved = null;
            Get<TournamentService>().RetrieveTournaments((success, error) => retrieved = success);
            RunUntil(() => retrieved == true);
        }

        private void Login()
        {
            bool? loggedIn = null;
            Get<WeaveLoginService>().PerformWeaveLoginRequest("anna", "secret1", false, (success, silent, error, auth) => loggedIn = success);
            RunUntil(() => loggedIn == true);
        }
    }
}
