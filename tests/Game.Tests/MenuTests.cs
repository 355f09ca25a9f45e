using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : EngineTest
    {
        /// <summary>Kisses a lady this many times, as a run's kisses are counted.</summary>
        private static void Kiss(int times)
        {
            var tracker = new LadyKissedGameTracker(Get<GlobalEvents>(), Get<StatLogger>());
            tracker.StartListening();
            for (int i = 0; i < times; i++)
            {
                Get<GlobalEvents>().Invoke(new LadyKissedEvent(LadyType.LADY_1));
            }
            tracker.StopListening();
            Get<StatLogger>().Save();
        }

        private static string Restart(string input)
        {
            GlobalServiceLocator.Instance.Dispose();
            PlayerLoop.Reset();
            return StartTests.RunStart(input).Replace("\r", "");
        }

        [Fact]
        public void TheFirstStartShowsTheIntroOnceAndTheNextGoesToTheMenu()
        {
            string first = StartTests.RunStart("wait 0.1\nstate\nclick skipButton\nstate\nquit\n").Replace("\r", "");
            string second = Restart("wait 0.1\nstate\nquit\n");

            Assert.Contains("> state\nStartup: Intro\nshowing: Intro(Clone)\n", first);
            Assert.Contains("> click skipButton\n[Flow] Startup: MainMenu\n", first);
            Assert.Contains("> state\nStartup: MainMenu\n", second);
            Assert.DoesNotContain("Intro", second);
        }

        [Fact]
        public void KissesEnoughForALevelShowTheLevelUpOnTheMenuWhichPerformsItAndGivesItsRewards()
        {
            PlayerPrefs.SetInt(SkipIntroRule.SKIP_INTRO_KEY, 1);
            Kiss(12);
            string output = Restart("wait 0.1\nstate\nplay levelUp Idle\nwait 2\ntexts\nclick continueButton\nstate\ntexts\nitem princess2Unlock\nquit\n");

            Assert.Contains("> state\nStartup: MainMenu\nLevelUp: LevelUp\n", output);
            Assert.Contains("level: Level 2\nkisses: 2/20 [kissSprite]\nrewardTitle: Coins\nrewardName: 50x\nrewardTitle: New lady\nrewardName: Lily\n", output);
            Assert.Contains("princess2Unlock: 1\n", output);
            Assert.Contains("level: 2\n", output);
            Assert.Equal(2, Get<ProgressionService>().Level);
            Assert.Equal(50, Get<InventoryService>().GetItemQuantity("coin"));
        }
    }
}
