/*
 * Plays the real startup flow and checks the in-run HUD: pause and continue, replay and home, the
 * store popup, the coin bar, the goal screen, taps on the top bar, and the score shown. Some tests
 * drive the shared game layer directly with HostPointer clicks and PlayerLoop frames. Others run
 * the whole program with StartTests.RunStart and match its printed output.
 */
using System.Text.RegularExpressions;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeCore;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HudTests : WeaveServerTest
    {
        /// <summary>
        /// The root layer of the pushed Startup machine, set by StartRun. The tests read its
        /// CurrentState and TopLayer.
        /// </summary>
        private LayerActivator game;

        /// <summary>Starts the flow as the program does and plays from the main menu.</summary>
        private void StartRun()
        {
            // Loads Flow/Startup from Resources and pushes it as the first layer of a new stack.
            // It then clicks through Intro and MainMenu and gives the run ten frames to start.
            game = new GameObject("FlowLayerStack").AddComponent<FlowLayerStack>().Activator
                .PushStateMachine(Resources.Load<StateMachineData>("Flow/Startup"), true, true, true);
            RunUntil(() => game.CurrentState.Name == "Intro");
            HostPointer.Click(GameObject.Find("skipButton"));
            RunUntil(() => game.CurrentState.Name == "MainMenu");
            HostPointer.Click(GameObject.Find("playButton"));
            PlayerLoop.RunFrames(10);
        }

        /// <summary>
        /// Clicks the named object and runs one frame, so the click's effects are visible to the
        /// next assertion.
        /// </summary>
        private static void Click(string name)
        {
            HostPointer.Click(GameObject.Find(name));
            PlayerLoop.RunFrame();
        }

        [Fact]
        public void ThePauseButtonStopsTheRunsTimeUntilContinueResumesIt()
        {
            StartRun();
            GameService run = Get<GameService>();

            Click("pauseButton");
            // TimePlayed right after pausing. Thirty more frames must leave it unchanged while
            // timeScale is 0.
            float paused = run.TimePlayed;
            PlayerLoop.RunFrames(30);

            Assert.Equal("Paused", GameObject.Find("title").GetComponent<Text>().text);
            Assert.Equal(paused, run.TimePlayed);
            Assert.Equal(0f, Time.timeScale);

            Click("continueButton");
            PlayerLoop.RunFrames(30);

            // After continue, the pause popup is gone, so the root layer is on top again and the
            // run's time grows.
            Assert.Same(game, game.TopLayer);
            Assert.True(run.TimePlayed > paused);
        }

        [Fact]
        public void HomeEndsTheRunInTheMenuAndReplayStartsAFreshRun()
        {
            StartRun();
            GameService run = Get<GameService>();
            PlayerLoop.RunFrames(30);

            Click("pauseButton");
            Click("replayButton");

            Assert.Equal("Game", game.CurrentState.Name);
            Assert.Same(game, game.TopLayer);
            Assert.True(run.IsRunning);
            // A fresh run restarts TimePlayed near zero, and 0.1 s allows for the frame the click
            // ran.
            Assert.True(run.TimePlayed < 0.1f);
            Assert.Equal(1f, Time.timeScale);

            Click("pauseButton");
            Click("homeButton");

            Assert.Equal("MainMenu", game.CurrentState.Name);
            Assert.False(run.IsRunning);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void AReplayDuringARocketStartsAtHeightZeroAndStaysThereWithoutATap()
        {
            // Skips the intro and adds one boost1 item, so the script can click a BoostItem button
            // during the run.
            PlayerPrefs.SetInt(SkipIntroRule.SKIP_INTRO_KEY, 1);
            Get<InventoryService>().AttemptAddItemQuantity("boost1", 1, new Sticky.Utils.Weave.ItemGainData("TEST"));

            string output = StartTests.RunStart("wait 0.1\nclick playButton\nwait 0.2\nclick BoostItem(Clone)\nwait 0.5\nclick pauseButton\nclick replayButton\nwait 1.5\n"
                + "stat SessionScoreType Height_Reachted\nquit\n").Replace("\r", "");

            // After a replay during the rocket and 1.5 s with no tap, the height stat is 0 and the
            // player stands at y -3.4, within 0.1.
            Assert.Contains("Height_Reachted of type SessionScoreType: 0\n", output);
            Assert.Equal(-3.4f, Player.PlayerInstance.transform.position.y, 0.1f);
        }

        [Fact]
        public void TheCoinBarsStoreButtonOpensTheStorePopupOverTheRun()
        {
            StartRun();

            Click("storeButton");

            Assert.Equal("Store", game.TopLayer.CurrentState.Name);
            Assert.NotNull(GameObject.Find("Shop(Clone)"));
            Click("backButton");
            Assert.Same(game, game.TopLayer);
        }

        [Fact]
        public void TheCoinBarShowsTheCoinsGainedDuringTheRun()
        {
            StartRun();

            Get<InventoryService>().AttemptAddItemQuantity("coin", 7, new ItemGainData("TEST"));
            PlayerLoop.RunFrames(2);

            Assert.Equal("7", GameObject.Find("coinAmount").GetComponent<Text>().text);
        }

        [Fact]
        public void ReachingTheGoalShowsTheGoalScreenOverTheRun()
        {
            StartRun();

            Get<GameService>().CelebrateObjectiveReached();
            // Runs enough frames to cover 1.2 s: the ceiling of 1.2 divided by the frame time.
            PlayerLoop.RunFrames(Mathf.CeilToInt(1.2f / PlayerLoop.FrameTime));

            Assert.Equal("Tournament complete!", GameObject.Find("goalReached").GetComponent<Text>().text);
        }

        [Fact]
        public void ATapOnTheHudsTopBarDoesNotJump()
        {
            // The tap at 540,1900 lands on the HUD's top bar and must not count as a jump. The tap
            // at 540,900 must count one.
            string output = StartTests.RunStart("wait 0.1\nclick skipButton\nclick playButton\ntap 540 1900\nwait 0.3\nstat SessionScoreType Times_Jumped\ntap 540 900\nwait 0.3\nstat SessionScoreType Times_Jumped\nquit\n").Replace("\r", "");

            Assert.Contains("Times_Jumped of type SessionScoreType: 0\n[frame", output);
            Assert.Contains("Times_Jumped of type SessionScoreType: 1\n", output);
        }

        [Fact]
        public void TheHudsScoreFollowsTheHeightReached()
        {
            string output = StartTests.RunStart("wait 0.1\nclick skipButton\nclick playButton\nhold 540 900 0.5\nwait 1\nstat SessionScoreType Height_Reachted\ntexts\nquit\n").Replace("\r", "");

            // Captures the height digits from the stat line. The HUD's score and highscore must
            // both show that same value.
            string height = Regex.Match(output, @"Height_Reachted of type SessionScoreType: (\d+)").Groups[1].Value;
            Assert.NotEqual("0", height);
            Assert.Contains("score: " + height + "\nhighscore: " + height + "\n", output);
        }
    }
}
