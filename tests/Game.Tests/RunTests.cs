/*
 * Checks run bookkeeping through the stat trackers and the boost service, with no player or flow.
 * The coin and boost trackers listen on the global events and write into the session stats. The
 * boost service's activated, refreshed and deactivated events are logged in order to follow a
 * boost's timer.
 */
using System.Collections.Generic;
using Sticky.Utils;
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
            // Reset first, so the asserted totals hold only this test's events.
            statLogger.ResetAllStatsOfType("SessionScoreType");
            var coins = new CoinPickedUpGameTracker(Get<GlobalEvents>(), statLogger);
            var boosts = new BoostActivatedGameTracker(Get<GlobalEvents>(), statLogger);
            // The trackers are started before any event is raised, so each event below is counted.
            coins.StartListening();
            boosts.StartListening();

            Get<GlobalEvents>().Invoke(new CoinPickedUpEvent(1));
            Get<GlobalEvents>().Invoke(new CoinPickedUpEvent(1));
            // Activating the rocket is the one activation counted as Boost_Activated.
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

            // The rocket runs for 3 seconds, as its activated entry shows. It is refreshed at 2
            // seconds and still active at 4, so the refresh restarted its time, and it has ended
            // at 5.5, which is 3.5 seconds after the refresh.
            boostService.AttemptActivateBoost(BoostType.ROCKET);
            PlayerLoop.RunFrames(Mathf.CeilToInt(2f / PlayerLoop.FrameTime));
            boostService.AttemptActivateBoost(BoostType.ROCKET);
            PlayerLoop.RunFrames(Mathf.CeilToInt(2f / PlayerLoop.FrameTime));
            Assert.True(boostService.IsBoostActive(BoostType.ROCKET));
            PlayerLoop.RunFrames(Mathf.CeilToInt(1.5f / PlayerLoop.FrameTime));

            Assert.False(boostService.IsBoostActive(BoostType.ROCKET));
            // The second activation of the active boost raises only the refreshed event, not
            // another activated one.
            Assert.Equal(new[] { "activated ROCKET 3", "refreshed ROCKET", "ended ROCKET" }, seen);
        }
    }
}
