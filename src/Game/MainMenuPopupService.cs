/*
 * Runs while the main menu scope is active. One frame after Start it looks for tournament results
 * and opens a tournament-completed dialog for the first leaderboard not yet shown, then moves on
 * to a level-up dialog. It also keeps the main-menu banner ad in step with whether this layer is
 * on top. A fader object created on Start is shown behind each dialog and hidden 0.2 seconds after
 * the dialog's callback runs, and Stop tears it down. runCycle goes up on each Start, and async
 * callbacks compare it against a captured copy so that results from an earlier run are dropped.
 */
using UnityEngine;
using System;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Injection;
using Sticky.Utils.Flow;
using Sticky.Utils.Ads;
using Sticky.Utils.Weave;
using Sticky.Utils.ErrorHandling;
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;
using System.Linq;

namespace Game
{
    public class MainMenuPopupService : BasicScopedService, IActivatorInteractor, IUpdatable
    {
        /// <summary>
        /// Seconds of realtimeSinceStartup that must pass since the reward service's last check
        /// before a new server retrieval starts. Inside this window, having no cached rewards means
        /// no tournament popup.
        /// </summary>
        private const float REWARD_CHECK_INTERVAL_SECONDS = 60f;

        public delegate void PopupDisplayDoneHandler();
        public event PopupDisplayDoneHandler PopupDisplayDoneEvent { add { m_PopupDisplayDoneEvent += value; } remove { m_PopupDisplayDoneEvent -= value; } }
        /// <summary>
        /// Starts as an empty delegate so it can be invoked without a null check, even when nothing
        /// is subscribed.
        /// </summary>
        private PopupDisplayDoneHandler m_PopupDisplayDoneEvent = delegate { };

        private InventoryService inventoryService;
        private IRewardService rewardService;
        private TournamentEndedDataService tournamentEndedDataService;
        private PopupService popupService;
        private CoroutineService coroutineService;
        private AdService adService;
        private ProgressionService progressionService;
        private GameObject mainMenuFaderPrefab;
        private GameObject mainMenuFaderGO;
        private RuleService ruleService;
        private TotalTimePlayedTrackerService totalTimePlayedTrackerService;


        /// <summary>
        /// Set by DisplayBanner. No banner is attempted in a run until this is true.
        /// </summary>
        private bool readyForShowingBannerAd;
        /// <summary>
        /// Latches after one attempt, so the banner conditions are not rechecked every frame.
        /// HideBanner clears it, so a new attempt happens once the layer is on top again.
        /// </summary>
        private bool triedToShowBanner;
        /// <summary>
        /// Set by RegisterActivator. Update dereferences it while running, so it must be registered
        /// by then.
        /// </summary>
        private LayerActivator layer;

        /// <summary>
        /// Leaderboard IDs that already got a tournament-completed dialog. It is never cleared, so
        /// each leaderboard is shown at most once for this object's lifetime, across Start/Stop
        /// cycles.
        /// </summary>
        private List<string> tournamentCompletedPopupShownLeaderboardIDs = new List<string>();
        /// <summary>
        /// Callbacks capture this value and ignore their results when it has changed. For example,
        /// a retrieval started in run 1 that completes after a Stop and a new Start (run 2) is
        /// discarded.
        /// </summary>
        private int runCycle;

        public MainMenuPopupService(InventoryService inventoryService, 
                                    AdService adService, 
                                    IRewardService rewardService, 
                                    RuleService ruleService,
                                    TournamentEndedDataService tournamentEndedDataService, 
                                    PopupService popupService, 
                                    CoroutineService coroutineService, 
                                    ProgressionService progressionService, 
                                    GameObject mainMenuFaderPrefab,
                                    TotalTimePlayedTrackerService totalTimePlayedTrackerService)
        {
            this.inventoryService = inventoryService;
            this.adService = adService;
            this.rewardService = rewardService;
            this.ruleService = ruleService;
            this.tournamentEndedDataService = tournamentEndedDataService;
            this.popupService = popupService;
            this.coroutineService = coroutineService;
            this.progressionService = progressionService;
            this.mainMenuFaderPrefab = mainMenuFaderPrefab;
            this.totalTimePlayedTrackerService = totalTimePlayedTrackerService;
        }

        public override void Start()
        {
            base.Start();
            readyForShowingBannerAd = false;
            triedToShowBanner = false;
            runCycle++;
            // A fresh fader is created for each run and starts hidden. Stop destroys it.
            mainMenuFaderGO = GameObject.Instantiate(mainMenuFaderPrefab);
            mainMenuFaderGO.SetActive(false);

            // The service itself is the coroutine context, so StopContext(this) in Stop cancels
            // the pending check.
            coroutineService.StartCoroutine(WaitThenCheckForPopups(), this);
        }

        public override void Stop()
        {
            base.Stop();
            readyForShowingBannerAd = false;
            triedToShowBanner = false;
            HideBanner();

            // Cancels pending DelayedHide coroutines keyed to the fader before destroying it, so
            // none of them touches the destroyed object.
            coroutineService.StopContext(mainMenuFaderGO);
            GameObject.Destroy(mainMenuFaderGO);
            mainMenuFaderGO = null;

            coroutineService.StopContext(this);
        }

        public void RegisterActivator(LayerActivator activator)
        {
            layer = activator;
        }

        public void Update()
        {
            if (!IsRunning)
                return;

            // Hides the banner while another layer covers this one. Once this layer is on top and
            // nothing is showing, it asks AttemptShowBanner, which applies its own readiness and
            // latch checks.
            bool isAdShowing = adService.CheckIsBannerShowing("MAIN_MENU");
            if (layer.TopLayer != layer && isAdShowing)
            {
                HideBanner();
                return;
            }
            if (layer.TopLayer == layer && !isAdShowing)
            {
                AttemptShowBanner();
                return;
            }
        }

        public void DisplayBanner()
        {
            if (!IsRunning)
                return;

            readyForShowingBannerAd = true;
            AttemptShowBanner();
        }

        private void HideBanner()
        {
            triedToShowBanner = false;
            adService.HideBanner("MAIN_MENU");
        }

        private IEnumerator WaitThenCheckForPopups()
        {
            // Defers the check by one frame. The IsRunning test drops it if the service stopped in
            // the meantime.
            yield return null;

            if (!IsRunning)
                yield break;

            CheckForPopups();
        }

        private delegate void PopupDisplayHandler(bool displaying);
        /// <summary>
        /// The tournament popup goes first. The level-up check runs only when no tournament dialog
        /// was opened and the run has not changed; when a tournament dialog did open, its callback
        /// reschedules this whole check instead.
        /// </summary>
        private void CheckForPopups()
        {
            int currentRunCycle = runCycle;
            AttemptShowTournamentCompletedPopup(delegate (bool displaying)
            {
                if (!displaying && currentRunCycle == runCycle)
                    AttemptShowLevelUpPopup();
            });
        }

        private void AttemptShowLevelUpPopup()
        {
            // With level-ups pending, PopupDisplayDoneEvent fires after the fader hides. With none
            // pending, it fires immediately.
            if (progressionService.NumLevelUpsAvailable > 0)
            {
                // Cancels any DelayedHide left from an earlier dialog, so it cannot hide the fader
                // now shown for this one.
                coroutineService.StopContext(mainMenuFaderGO);
                mainMenuFaderGO.SetActive(true);

                popupService.ShowDialog("LEVEL_UP", delegate (LayerActivator activator)
                {
                    coroutineService.StartCoroutine(
                        DelayedHide(mainMenuFaderGO, 0.2f, delegate { m_PopupDisplayDoneEvent(); }), mainMenuFaderGO);

                });

                return;
            }

            m_PopupDisplayDoneEvent();
        }

        private void AttemptShowBanner()
        {
            if (!readyForShowingBannerAd || triedToShowBanner)
                return;

            triedToShowBanner = true;
            // Any of these skips the banner: an adDisabler item is held, FLOW_ADS_ENABLED is false
            // (false when unset), seconds since startup are below the sessionAdFreePeriodDuration
            // rule, or TotalTimePlayed is below adFreePeriodDuration. The latch is already set, so
            // nothing is retried until HideBanner clears it.
            if (inventoryService.HasItemQuantity("adDisabler", 1)
                || !StickyPlayerPrefs.GetBool("FLOW_ADS_ENABLED", false) 
                || Time.realtimeSinceStartup < ruleService.GetIntRule("sessionAdFreePeriodDuration", 60).Value 
                || totalTimePlayedTrackerService.TotalTimePlayed < ruleService.GetIntRule("adFreePeriodDuration", 60).Value 
                )
                return;

            adService.ShowBanner(
                delegate (bool shown) { },
                "MAIN_MENU",
                AdSize.SmartBanner,
                AdPosition.Bottom);
        }

        /// <summary>
        /// Calls back true only when a dialog was opened. It reads the cache first, then the server
        /// if the last check is stale, and otherwise calls back false at once.
        /// </summary>
        private void AttemptShowTournamentCompletedPopup(PopupDisplayHandler callback)
        {
            int currentRunCycle = runCycle;
            if (rewardService.HasCachedTournamentRewards())
            {
                callback(ShowTournamentCompletedPopup(rewardService.GetCachedTournamentRewards()));
            }
            else if (Time.realtimeSinceStartup - rewardService.LastCheckedTime > REWARD_CHECK_INTERVAL_SECONDS)
            {
                // For example, LastCheckedTime 10 and now 75 gives 65 > 60, so a fetch starts. At
                // 65 the gap is 55, which falls through to callback(false).
                rewardService.RetrieveAvailableRewards(
                    delegate(bool success, RequestError error, RewardClaimData[] reward)
                    {
                        // Drops the result if the service stopped or restarted after the request
                        // began, so no dialog opens for a stale run.
                        if (!IsRunning || currentRunCycle != runCycle)
                            return;

                        if (success && rewardService.HasCachedTournamentRewards())
                            callback(ShowTournamentCompletedPopup(rewardService.GetCachedTournamentRewards()));
                        else
                            callback(false);
                    }
                    );
            }
            else
            {
                callback(false);
            }
        }

        /// <summary>
        /// Opens a dialog for the first reward whose leaderboard has not been shown and returns
        /// true. It returns false when every entry was shown or the list is empty. Each call opens
        /// at most one dialog; the rest follow as the dialog callback reruns the check.
        /// </summary>
        private bool ShowTournamentCompletedPopup(List<RewardClaimData> tournamentRewardData)
        {
            foreach (RewardClaimData data in tournamentRewardData)
            {
                if (tournamentCompletedPopupShownLeaderboardIDs.Contains(data.LeaderboardID))
                    continue;

                tournamentCompletedPopupShownLeaderboardIDs.Add(data.LeaderboardID);

                // Hands the reward to tournamentEndedDataService before the dialog opens.
                tournamentEndedDataService.AttemptSetRewardClaimData(data);

                coroutineService.StopContext(mainMenuFaderGO);
                mainMenuFaderGO.SetActive(true);

                popupService.ShowDialog("TOURNAMENT_COMPLETED_POPUP", delegate (LayerActivator activator)
                {
                    coroutineService.StartCoroutine(
                        DelayedHide(mainMenuFaderGO, 0.2f, null), mainMenuFaderGO);
                    // Reruns the full check after this dialog's callback. That either shows the
                    // next unshown leaderboard or moves on to level-ups.
                    coroutineService.StartCoroutine(WaitThenCheckForPopups(), this);
                });
                return true;
            }

            return false;
        }

        /// <summary>
        /// Waits timeToWait seconds of scaled time, hides target, then runs the optional callback.
        /// </summary>
        private IEnumerator DelayedHide(GameObject target, float timeToWait, Action completeCallback = null)
        {
            yield return new WaitForSeconds(timeToWait);
            target.SetActive(false);

            if (completeCallback != null)
                completeCallback();
        }
    }
}
