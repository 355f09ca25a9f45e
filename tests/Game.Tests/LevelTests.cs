/*
 * Plays runs through the real startup flow with the intro skipped and checks the level. This
 * covers jumping onto the next platform, chunks spawned and dropped as height rises, a fall into
 * the water ending the run, the result screen and its stats, goal completion, and where the
 * settings rules come from. Taps are simulated mouse presses, and time passes only through
 * PlayerLoop frames, so seconds become frame counts. Stats are read from StatLogger under
 * SessionScoreType.
 */
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeCore;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LevelTests : WeaveServerTest
    {
        private LayerActivator game;

        /// <summary>Starts the flow as the program does and plays from the main menu; the run's player.</summary>
        private Player StartRun()
        {
            // The skip flag in PlayerPrefs lets the flow go straight to MainMenu, which the next
            // wait expects.
            PlayerPrefs.SetInt(SkipIntroRule.SKIP_INTRO_KEY, 1);
            game = new GameObject("FlowLayerStack").AddComponent<FlowLayerStack>().Activator
                .PushStateMachine(Resources.Load<StateMachineData>("Flow/Startup"), true, true, true);
            RunUntil(() => game.CurrentState.Name == "MainMenu");
            HostPointer.Click(GameObject.Find("playButton"));
            // Player.PlayerInstance is read only after 0.2 s of frames have run following the play
            // click.
            RunSeconds(0.2f);
            return Player.PlayerInstance;
        }

        private static void RunSeconds(float seconds)
        {
            // Rounds up so at least the requested time passes. For example, with a frame time of
            // 0.02 s, 0.3 s gives 15 frames and 0.31 s gives 16.
            PlayerLoop.RunFrames(Mathf.CeilToInt(seconds / PlayerLoop.FrameTime));
        }

        private static void Tap()
        {
            // Presses the left mouse button at screen point 540,900, the point the HUD tests
            // expect to count as a jump.
            Input.PressMouseButton(0, new Vector3(540f, 900f, 0f), 1);
        }

        private static float Stat(string id)
        {
            return Get<StatLogger>().GetStat(id, "SessionScoreType");
        }

        [Fact]
        public void ATapJumpsAndThePlayerLandsOnThePlatformAbove()
        {
            Player player = StartRun();
            // One jump should raise the player by exactly this distance, checked to one decimal
            // place.
            float distance = Get<GameSettingsService>().DistanceBetweenPlatforms;
            float startY = player.transform.position.y;
            Assert.True(player.IsGrounded);

            Tap();
            RunSeconds(0.3f);
            // 0.3 s after the tap the player is airborne. After 1 s more it has landed one
            // platform up, logged as one jump and height 1.
            Assert.False(player.IsGrounded);
            RunSeconds(1f);

            Assert.True(player.IsGrounded);
            Assert.Equal(startY + distance, player.transform.position.y, 1);
            Assert.Equal(1f, Stat("Times_Jumped"));
            Assert.Equal(1f, Stat("Height_Reachted"));
        }

        [Fact]
        public void ChunksAreSpawnedAheadOfTheHeightReachedAndDroppedFarBelowUntilTheRunEnds()
        {
            Player player = StartRun();
            PlatformSpawnService spawnService = Get<PlatformSpawnService>();
            float distance = Get<GameSettingsService>().DistanceBetweenPlatforms;
            // The first spawned chunk is the start chunk, and the chunks spawned ahead already
            // reach level 8 or higher.
            LevelChunk start = spawnService.SpawnedChunks.First();
            Assert.Equal("Start(Clone)", start.name);
            Assert.True(Top(spawnService.SpawnedChunks.Last(), distance) >= 8);
            // The difficulty stretch from height 20 opens with the transition chunk (spawned ahead of the height reached).
            Get<GlobalEvents>().Invoke(new HeightReachedEvent(20));
            // Heights count platform levels, so level 20 lies at y equal to 20 times the distance.
            Assert.Contains(spawnService.SpawnedChunks, c => c.name == "Transition(Clone)" && c.transform.position.y >= 20 * distance);
            PlayerLoop.RunFrame();

            Get<GlobalEvents>().Invoke(new HeightReachedEvent(30));
            PlayerLoop.RunFrame();

            List<LevelChunk> chunks = spawnService.SpawnedChunks.ToList();
            // Unity's overloaded == reports a destroyed object as null, so this checks that the
            // start chunk was destroyed once height 30 was reached.
            Assert.True(start == null);
            Assert.True(Top(chunks.Last(), distance) >= 38);
            // After height 30, the lowest remaining chunk tops out at level 26 or more, and the
            // highest reaches 38 or more.
            Assert.True(Top(chunks.First(), distance) >= 26);
            // Stacked with no gap.
            for (int i = 1; i < chunks.Count; i++)
            {
                // Each chunk's starting level equals the top level of the chunk below it.
                Assert.Equal(Top(chunks[i - 1], distance), Mathf.RoundToInt(chunks[i].transform.position.y / distance));
            }

            player.Die(EnemyType.WATER);
            PlayerLoop.RunFrame();
            Assert.Equal("Result", game.CurrentState.Name);
            // Once the run ends in Result, no LevelChunk is left in the scene.
            Assert.Empty(Object.FindObjectsOfType<LevelChunk>());
        }

        /// <summary>
        /// The chunk's starting level, y divided by distance and rounded, plus its height in
        /// levels. For example, y 35 with distance 3.5 and 4 levels gives 10 + 4 = 14.
        /// </summary>
        private static int Top(LevelChunk chunk, float distance)
        {
            return Mathf.RoundToInt(chunk.transform.position.y / distance) + chunk.HeightLevels;
        }

        [Fact]
        public void MissingThePlatformEndsTheRunAndTheResultScoresTheHeightReached()
        {
            Player player = StartRun();
            Tap();
            // Runs at most 600 frames and stops as soon as the state leaves Game. A run that never
            // ends therefore fails on the assertion below instead of looping forever.
            for (int i = 0; i < 600 && game.CurrentState.Name == "Game"; i++)
            {
                PlayerLoop.RunFrame();
            }

            Assert.Equal("Result", game.CurrentState.Name);
            Assert.Equal(new[] { EnemyType.WATER }, player.CausesOfDeath);
            // Jumps the result canvas animator straight to IdleInScreen, then runs 2 s of frames
            // before the score text is read.
            GameObject.Find("canvas").GetComponent<Animator>().Play("IdleInScreen");
            RunSeconds(2f);
            Assert.Equal("1", GameObject.Find("scoreAmount").GetComponent<Text>().text);
            Assert.Equal(1, Get<GameScoreService>().RunScore);
            // A run that reached height 1 scores 1 and sets the current objective's highscore to
            // 1.
            Assert.Equal(1, Get<CurrentObjectiveService>().CurrentObjective.Highscore);
        }

        [Fact]
        public void TheResultShowsTheRunsStatsWhichAreClearedOnceItIsLeft()
        {
            StartRun();
            // One kiss from LADY_1 during the run, which the result shows as "+1" kisses
            // collected.
            Get<GlobalEvents>().Invoke(new LadyKissedEvent(LadyType.LADY_1));
            Tap();
            for (int i = 0; i < 600 && game.CurrentState.Name == "Game"; i++)
            {
                PlayerLoop.RunFrame();
            }
            GameObject.Find("canvas").GetComponent<Animator>().Play("IdleInScreen");
            RunSeconds(3f);

            Assert.Equal("1", GameObject.Find("scoreAmount").GetComponent<Text>().text);
            Assert.Equal("+1", GameObject.Find("coinsAdded").GetComponent<Text>().text);
            Assert.Equal("+1", GameObject.Find("kissesCollected").GetComponent<Text>().text);
            HostPointer.Click(GameObject.Find("menuButton"));
            Assert.Equal("MainMenu", game.CurrentState.Name);
            // Leaving the result for the menu clears the session stats: height and the kisses
            // total are back to 0.
            Assert.Equal(0f, Stat("Height_Reachted"));
            Assert.Equal(0f, Get<StatLogger>().GetTotalForStatsOfType("SessionKissesReceived"));
        }

        [Fact]
        public void AReachedGoalEndsTheRunWithoutADeathOnceItsScreenHasShown()
        {
            StartRun();
            var ended = new List<GameEndedEvent>();
            Get<GlobalEvents>().Subscribe<GameEndedEvent>(ended.Add);

            Get<GameService>().CelebrateObjectiveReached();
            // 1.5 s after the goal the run is still in Game. By 2.5 s it has moved to Result, with
            // a single GameEndedEvent whose PlayerDied is false.
            RunSeconds(1.5f);
            Assert.Equal("Game", game.CurrentState.Name);
            RunSeconds(1f);

            Assert.Equal("Result", game.CurrentState.Name);
            Assert.False(Assert.Single(ended).PlayerDied);
        }

        [Fact]
        public void RulesComeFromTheBundledDefaultsThenFromTheLastRetrievedOnesInTheSavedData()
        {
            // Before any retrieval the settings come from the bundled defaults: 3.5 between
            // platforms and at most 1 coin per platform.
            Assert.False(Get<RuleService>().HasRetrievedRules);
            Assert.Equal(3.5f, Get<GameSettingsService>().DistanceBetweenPlatforms);
            Assert.Equal(1, Get<GameSettingsService>().MaxCoinsPerPlatform);

            server.Rules.RemoveAll(rule => rule.key == "distanceBetweenPlatforms");
            // Replaces the server's distanceBetweenPlatforms rule with the value "4". The third
            // tuple item is passed as 2.
            server.Rules.Add(("distanceBetweenPlatforms", "4", 2));
            Get<RuleService>().RetrieveRules();
            RunUntil(() => Get<RuleService>().HasRetrievedRules);
            Assert.Equal(4f, Get<GameSettingsService>().DistanceBetweenPlatforms);

            // The next start, before any retrieval.
            GlobalServiceLocator.Instance.Dispose();
            // The freshly built services have not retrieved anything yet, but they still read 4.
            // The retrieved rules were therefore kept in the saved data.
            Assert.False(Get<RuleService>().HasRetrievedRules);
            Assert.Equal(4f, Get<GameSettingsService>().DistanceBetweenPlatforms);
        }
    }
}
