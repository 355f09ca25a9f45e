using System.Collections.Generic;
using System.Text.RegularExpressions;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RunTests : EngineTest
    {
        [Fact]
        public void CoinsPickedUpAndBoostsActivatedInARunCountInItsStats()
        {
            StatLogger statLogger = Get<StatLogger>();
            statLogger.ResetAllStatsOfType("SessionScoreType");
            var coins = new CoinPickedUpGameTracker(Get<GlobalEvents>(), statLogger);
            var boosts = new BoostActivatedGameTracker(Get<GlobalEvents>(), statLogger);
            coins.StartListening();
            boosts.StartListening();

            Get<GlobalEvents>().Invoke(new CoinPickedUpEvent(1));
            Get<GlobalEvents>().Invoke(new CoinPickedUpEvent(1));
            Assert.True(Get<BoostService>().AttemptActivateBoost(BoostType.ROCKET));
            // A coin multiplier counts as its own type only, not among the boosts activated.
            Get<BoostService>().AttemptActivateBoost(BoostType.COIN_MULTIPLIER);

            Assert.Equal(2f, statLogger.GetStat("CoinsPickedUp", "SessionScoreType"));
            Assert.Equal(1f, statLogger.GetStat("Boost_Activated", "SessionScoreType"));
            Assert.Equal(1f, statLogger.GetStat("COIN_MULTIPLIER", "SessionBoostActivated"));
        }

        [Fact]
        public void ABoostRefreshesWhenActivatedAgainAndEndsAfterItsDuration()
        {
            BoostService boostService = Get<BoostService>();
            var seen = new List<string>();
            boostService.BoostActivatedEvent += (type, duration) => seen.Add("activated " + type + " " + duration);
            boostService.BoostRefreshedEvent += (type, duration) => seen.Add("refreshed " + type);
            boostService.BoostDeactivatedEvent += type => seen.Add("ended " + type);

            boostService.AttemptActivateBoost(BoostType.ROCKET);
            PlayerLoop.RunFrames(Mathf.CeilToInt(2f / PlayerLoop.FrameTime));
            boostService.AttemptActivateBoost(BoostType.ROCKET);
            PlayerLoop.RunFrames(Mathf.CeilToInt(2f / PlayerLoop.FrameTime));
            Assert.True(boostService.IsBoostActive(BoostType.ROCKET));
            PlayerLoop.RunFrames(Mathf.CeilToInt(1.5f / PlayerLoop.FrameTime));

            Assert.False(boostService.IsBoostActive(BoostType.ROCKET));
            Assert.Equal(new[] { "activated ROCKET 3", "refreshed ROCKET", "ended ROCKET" }, seen);
        }

        [Fact]
        public void ARunFromTheMenuCountsAJumpAndKeepsItsCoinAndEndsInTheResultWhenThePlayerFallsIntoTheWater()
        {
            // The jump lands on the start chunk's upper platform, whose coin the player walks through; not
            // jumping again, the player walks off its edge and falls into the water below the camera.
            string run = StartTests.RunStart("wait 0.1\nclick skipButton\nclick playButton\nitem coin\ntap 540 900\nwait 0.5\nstat SessionScoreType Times_Jumped\nwait 4\nstate\nquit\n").Replace("\r", "");
            // The run's objects go first: their OnDestroy still asks the old locator.
            PlayerLoop.Reset();
            GlobalServiceLocator.Instance.Dispose();
            string again = StartTests.RunStart("wait 0.1\nitem coin\nquit\n");

            Assert.Contains("Times_Jumped of type SessionScoreType: 1\n", run);
            Assert.Contains("> state\nStartup: Result\nshowing: Result(Clone)\n", run);
            int before = int.Parse(Regex.Match(run, @"coin: (\d+)").Groups[1].Value);
            Assert.Contains("coin: " + (before + 1), again);
        }
    }
}
