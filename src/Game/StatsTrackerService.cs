/*
 * Runs per-session stat tracking for gameplay. Start creates eleven trackers, each listening on
 * the global event bus and writing to the StatLogger, clears the session stats, starts every
 * tracker listening and registers each with the TrackerManager under a string key. Stop undoes
 * this in order: stop listening, unregister, clear the session stats again and save. Reset clears
 * five session stat types only, so total types such as TotalScoreType keep accumulating across
 * sessions. Stop expects Start to have run, since the fields are only filled there.
 */
using Sticky.Utils.Flow;
using Sticky.Utils.Tracking;
using UnityEngine;
using Sticky.Utils;

namespace Game
{
    public class StatsTrackerService : BasicScopedService
    {
        private TrackerManager trackerManager;
        private StatLogger statLogger;

        private CoinPickedUpGameTracker coinPickedUpGameTracker;
        private LadyKissedGameTracker ladyKissedGameTracker;
        private EnemiesKilledGameTracker enemiesKilledGameTracker;
        private BoostActivatedGameTracker boostActivatedGameTracker;
        private HeightReachedGameTracker heightReachedGameTracker;
        private UniquePlatformTouchedGameTracker uniquePlatformTouchedGameTracker;
        private TimesJumpedGameTracker timesJumpedGameTracker;
        private PlatformsBrokenGameTracker platformsBrokenGameTracker;
        private TrampolineUsedGameTracker trampolineUsedGameTracker;
        private CloudsBrokenGameTracker cloudsBrokenGameTracker;
        private HelmetsCollectedGameTracker helmetCollectedGameTracker;

        public StatsTrackerService()
        {
        }

        public override void Start()
        {
            // Base setup runs before any tracker is created.
            base.Start();

            trackerManager = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<TrackerManager>();
            statLogger = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<StatLogger>();

            GlobalEvents globalEvents = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<GlobalEvents>();

            coinPickedUpGameTracker = new CoinPickedUpGameTracker(globalEvents, statLogger);
            ladyKissedGameTracker = new LadyKissedGameTracker(globalEvents, statLogger);
            enemiesKilledGameTracker = new EnemiesKilledGameTracker(globalEvents, statLogger);
            boostActivatedGameTracker = new BoostActivatedGameTracker(globalEvents, statLogger);
            heightReachedGameTracker = new HeightReachedGameTracker(globalEvents, statLogger);
            uniquePlatformTouchedGameTracker = new UniquePlatformTouchedGameTracker(globalEvents, statLogger);
            timesJumpedGameTracker = new TimesJumpedGameTracker(globalEvents, statLogger);
            platformsBrokenGameTracker = new PlatformsBrokenGameTracker(globalEvents, statLogger);
            trampolineUsedGameTracker = new TrampolineUsedGameTracker(globalEvents, statLogger);
            cloudsBrokenGameTracker = new CloudsBrokenGameTracker(globalEvents, statLogger);
            helmetCollectedGameTracker = new HelmetsCollectedGameTracker(globalEvents, statLogger);

            // Session counters are zeroed before any tracker starts listening, so each event of
            // this session lands on a fresh count.
            Reset();

            coinPickedUpGameTracker.StartListening();
            ladyKissedGameTracker.StartListening();
            enemiesKilledGameTracker.StartListening();
            boostActivatedGameTracker.StartListening();
            heightReachedGameTracker.StartListening();
            uniquePlatformTouchedGameTracker.StartListening();
            timesJumpedGameTracker.StartListening();
            platformsBrokenGameTracker.StartListening();
            trampolineUsedGameTracker.StartListening();
            cloudsBrokenGameTracker.StartListening();
            helmetCollectedGameTracker.StartListening();

            // Some keys match the stat names the trackers log under, such as "Times_Jumped" and
            // "Trampolines_Used".
            trackerManager.RegisterTracker("CoinsPickedUp", coinPickedUpGameTracker);
            trackerManager.RegisterTracker("LadiesKissed", ladyKissedGameTracker);
            trackerManager.RegisterTracker("Enemies_Killed", enemiesKilledGameTracker);
            trackerManager.RegisterTracker("Boost_Activated", boostActivatedGameTracker);
            trackerManager.RegisterTracker("Height_Reachted", heightReachedGameTracker);
            trackerManager.RegisterTracker("UniquePlatform_Touched", uniquePlatformTouchedGameTracker);
            trackerManager.RegisterTracker("Times_Jumped", timesJumpedGameTracker);
            trackerManager.RegisterTracker("Platforms_Broken", platformsBrokenGameTracker);
            trackerManager.RegisterTracker("Trampolines_Used", trampolineUsedGameTracker);
            trackerManager.RegisterTracker("Clouds_Broken", cloudsBrokenGameTracker);
            trackerManager.RegisterTracker("HelmetCollected", helmetCollectedGameTracker);
        }

        public override void Stop()
        {
            base.Stop();

            // Listening stops first so no event can log between the reset and the save below.
            coinPickedUpGameTracker.StopListening();
            ladyKissedGameTracker.StopListening();
            enemiesKilledGameTracker.StopListening();
            boostActivatedGameTracker.StopListening();
            heightReachedGameTracker.StopListening();
            uniquePlatformTouchedGameTracker.StopListening();
            timesJumpedGameTracker.StopListening();
            platformsBrokenGameTracker.StopListening();
            trampolineUsedGameTracker.StopListening();
            cloudsBrokenGameTracker.StopListening();
            helmetCollectedGameTracker.StopListening();

            // Trackers are unregistered by instance, not by the key used when registering them.
            trackerManager.UnregisterTracker(coinPickedUpGameTracker);
            trackerManager.UnregisterTracker(ladyKissedGameTracker);
            trackerManager.UnregisterTracker(enemiesKilledGameTracker);
            trackerManager.UnregisterTracker(boostActivatedGameTracker);
            trackerManager.UnregisterTracker(heightReachedGameTracker);
            trackerManager.UnregisterTracker(uniquePlatformTouchedGameTracker);
            trackerManager.UnregisterTracker(timesJumpedGameTracker);
            trackerManager.UnregisterTracker(platformsBrokenGameTracker);
            trackerManager.UnregisterTracker(trampolineUsedGameTracker);
            trackerManager.UnregisterTracker(cloudsBrokenGameTracker);
            trackerManager.UnregisterTracker(helmetCollectedGameTracker);

            // The save happens after the session counts are cleared; total stat types are left
            // untouched.
            Reset();

            statLogger.Save();
        }

        private void Reset()
        {
            // "SessionScoreType" is the session type every tracker here logs under;
            // "TotalScoreType" is deliberately absent from this list.
            statLogger.ResetAllStatsOfType("SessionKissesReceived");
            statLogger.ResetAllStatsOfType("SessionScoreType");
            statLogger.ResetAllStatsOfType("SessionHeightReachedType");
            statLogger.ResetAllStatsOfType("SessionEnemyTypesKilled");
            statLogger.ResetAllStatsOfType("SessionBoostActivated");
        }
    }
}
