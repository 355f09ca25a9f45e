/*
 * Tests that drive the game's startup flow and check the intro, the level-up popup, the kiss
 * book's paging, the onboarding steps and the dressing room's outfit choice. Each test starts from
 * the base class's fresh device and may first write saved data such as the skip-intro key, kisses
 * or owned items. The flow is then started in one of two ways. One is StartTests.RunStart with a
 * command script whose text output is searched. The other pushes the Startup state machine onto a
 * new FlowLayerStack and steps PlayerLoop frames between HostPointer clicks. Restart acts as a
 * second launch on the same device, so what the first run saved carries over.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeCore;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : EngineTest
    {
        /// <summary>Kisses a lady this many times, as a run's kisses are counted.</summary>
        private static void Kiss(int times)
        {
            // The tracker counts every LadyKissedEvent raised between StartListening and
            // StopListening into the StatLogger, so each loop pass is one kiss.
            var tracker = new LadyKissedGameTracker(Get<GlobalEvents>(), Get<StatLogger>());
            tracker.StartListening();
            for (int i = 0; i < times; i++)
            {
                Get<GlobalEvents>().Invoke(new LadyKissedEvent(LadyType.LADY_1));
            }
            tracker.StopListening();
            // Saving is what lets the kisses outlive Restart, which disposes the locator that
            // holds this StatLogger.
            Get<StatLogger>().Save();
        }

        /// <summary>
        /// Unlike StartOnANewDevice, this keeps PlayerPrefs and local data, so the new run reads
        /// what earlier runs saved; it returns the run's output with carriage returns stripped.
        /// </summary>
        private static string Restart(string input)
        {
            // The run's objects go first: their OnDestroy still asks the old locator.
            PlayerLoop.Reset();
            GlobalServiceLocator.Instance.Dispose();
            // Carriage returns are removed so assertions can be written with "\n" alone.
            return StartTests.RunStart(input).Replace("\r", "");
        }

        [Fact]
        public void TheFirstStartShowsTheIntroOnceAndTheNextGoesToTheMenu()
        {
            // No skip-intro key is set, so this first run shows Intro until skipButton is clicked
            // and Startup moves to MainMenu.
            string first = StartTests.RunStart("wait 0.1\nstate\nclick skipButton\nstate\nquit\n").Replace("\r", "");
            // The second run shares the first run's saved data, so it goes straight to MainMenu
            // and "Intro" appears nowhere in its output.
            string second = Restart("wait 0.1\nstate\nquit\n");

            Assert.Contains("> state\nStartup: Intro\nshowing: Intro(Clone)\n", first);
            Assert.Contains("> click skipButton\n[Flow] Startup: MainMenu\n", first);
            Assert.Contains("> state\nStartup: MainMenu\n", second);
            Assert.DoesNotContain("Intro", second);
        }

        [Fact]
        public void KissesEnoughForALevelShowTheLevelUpOnTheMenuWhichPerformsItAndGivesItsRewards()
        {
            // The saved skip-intro key makes the run open on the menu without the intro.
            PlayerPrefs.SetInt(SkipIntroRule.SKIP_INTRO_KEY, 1);
            // Twelve kisses are enough for Level 2 and leave the popup showing 2 of 20 toward the
            // next level.
            Kiss(12);
            // Waits for the menu, plays the popup's Idle animation and waits 2 seconds so its
            // texts are final, then clicks continue and reads the state, the texts and the
            // princess2Unlock count.
            string output = Restart("wait 0.1\nstate\nplay levelUp Idle\nwait 2\ntexts\nclick continueButton\nstate\ntexts\nitem princess2Unlock\nquit\n");

            // Before continue is clicked, the LevelUp layer sits over MainMenu.
            Assert.Contains("> state\nStartup: MainMenu\nLevelUp: LevelUp\n", output);
            Assert.Contains("level: Level 2\nkisses: 2/20 [kissSprite]\nrewardTitle: Coins\nrewardName: 50x\nrewardTitle: New lady\nrewardName: Lily\n", output);
            // After continue, the reward is performed: princess2Unlock is owned, the level is 2
            // and 50 coins are in the inventory.
            Assert.Contains("princess2Unlock: 1\n", output);
            Assert.Contains("level: 2\n", output);
            Assert.Equal(2, Get<ProgressionService>().Level);
            Assert.Equal(50, Get<InventoryService>().GetItemQuantity("coin"));
        }

        [Fact]
        public void ASwipeAcrossTheKissBookTurnsToTheNextLadyAndBackTheOtherWay()
        {
            PlayerPrefs.SetInt(SkipIntroRule.SKIP_INTRO_KEY, 1);
            // The swipes run from x 900 to 100, then back from 100 to 900, then only from 500 to
            // 450, with texts read after each.
            string output = StartTests.RunStart("wait 0.1\nclick kissButton\nwait 0.3\nclick kissesTabButton\nplay princessPage Out\nwait 0.1\n"
                + "swipe 900 900 100 900 0.3\nwait 0.1\ntexts\nswipe 100 900 900 900 0.3\nwait 0.1\ntexts\nswipe 500 900 450 900 0.3\nwait 0.1\ntexts\nquit\n").Replace("\r", "");

            // After the first swipe the page shows Lily, who unlocks at level 2.
            Assert.Contains("> texts\nladyName: Lily\nladyBio: Waits higher up.\nunlockLevel: Unlocked at level 2\n", output);
            // The swipe back turns to the first lady again, and a short swipe then turns no page.
            Assert.Equal(2, Regex.Matches(output, "> texts\nladyName: Rosa\nladyBio: Waits on the first floors.\nkissCounter: 0\n").Count);
        }

        [Fact]
        public void OnboardingMovesToLevelUpAtTheFirstLevelUpAndFinishesInTheKissBookOnlyThen()
        {
            OnboardingService onboarding = Get<OnboardingService>();
            // A new device starts onboarding at FirstRun.
            Assert.Equal(OnboardingStep.FirstRun, onboarding.GetCurrentStep());
            LayerActivator startup = new GameObject("FlowLayerStack").AddComponent<FlowLayerStack>().Activator
                .PushStateMachine(Resources.Load<StateMachineData>("Flow/Startup"), true, true, true);
            // Ten frames let the flow reach its first screen before anything is clicked.
            PlayerLoop.RunFrames(10);
            HostPointer.Click(GameObject.Find("skipButton"));

            HostPointer.Click(GameObject.Find("kissButton"));
            // At FirstRun the kiss button opens the plain KissBook and leaves the step unchanged.
            Assert.Equal("KissBook", startup.CurrentState.Name);
            Assert.Equal(OnboardingStep.FirstRun, onboarding.GetCurrentStep());
            // Going back returns to the menu so the kiss button can be clicked again.
            startup.CommunicationChannel.Invoke(new BackEvent());

            // The result screen moves the onboarding on when the first level-up popup closes.
            onboarding.SetStep(OnboardingStep.LevelUp);
            HostPointer.Click(GameObject.Find("kissButton"));
            // At LevelUp the kiss button opens KissBookOnboarding instead, and that visit moves
            // the step to Finish.
            Assert.Equal("KissBookOnboarding", startup.CurrentState.Name);
            Assert.Equal(OnboardingStep.Finish, onboarding.GetCurrentStep());
            startup.CommunicationChannel.Invoke(new BackEvent());
            HostPointer.Click(GameObject.Find("kissButton"));
            // With the step at Finish, the kiss button opens the plain KissBook again, so the
            // onboarding book comes up only once.
            Assert.Equal("KissBook", startup.CurrentState.Name);
        }

        /// <summary>Starts the flow as the program does, opens the dressing room from the menu and clicks player02's entry; the flow's layer.</summary>
        private static LayerActivator OpenTheDressingRoomAndChoosePlayer02()
        {
            LayerActivator startup = new GameObject("FlowLayerStack").AddComponent<FlowLayerStack>().Activator
                .PushStateMachine(Resources.Load<StateMachineData>("Flow/Startup"), true, true, true);
            PlayerLoop.RunFrames(10);
            HostPointer.Click(GameObject.Find("customizationButton"));
            // One frame lets the dressing room build its entries before they are searched; First
            // throws if no entry has ItemType player02.
            PlayerLoop.RunFrame();
            CustomizationViewItemEntryV4 outfit = Object.FindObjectsOfType<CustomizationViewItemEntryV4>().First(e => e.ItemType == "player02");
            HostPointer.Click(outfit.transform.Find("button").gameObject);
            return startup;
        }

        [Fact]
        public void TheOutfitChosenInTheCustomizationIsTheOneTheNextRunsPlayerWears()
        {
            PlayerPrefs.SetInt(SkipIntroRule.SKIP_INTRO_KEY, 1);
            // The player owns player02, so choosing it equips it rather than only previewing it.
            Get<InventoryService>().AttemptAddItemQuantity("player02", 1, new ItemGainData("LEVEL_UP", false));
            LayerActivator startup = OpenTheDressingRoomAndChoosePlayer02();
            // Sixty frames pass before back, so the outfit is fully put on here, unlike the next
            // test.
            PlayerLoop.RunFrames(60);
            HostPointer.Click(GameObject.Find("backButton"));
            PlayerLoop.RunFrame();
            HostPointer.Click(GameObject.Find("playButton"));
            PlayerLoop.RunFrame();

            // Play starts the Game state, and its player is the player02 prefab, the same object
            // as Player.PlayerInstance, with one ItemsWorn stat logged for player02.
            Assert.Equal("Game", startup.CurrentState.Name);
            Assert.Equal("player02(Clone)", Get<GameService>().Player.name);
            Assert.Same(Player.PlayerInstance, Get<GameService>().Player);
            Assert.Equal(1f, Get<StatLogger>().GetStat("player02", "ItemsWorn"));
        }

        [Fact]
        public void TheDressingRoomsBackWhileAnOwnedOutfitIsStillBeingPutOnKeepsIt()
        {
            PlayerPrefs.SetInt(SkipIntroRule.SKIP_INTRO_KEY, 1);
            Get<InventoryService>().AttemptAddItemQuantity("player02", 1, new ItemGainData("LEVEL_UP", false));
            LayerActivator startup = OpenTheDressingRoomAndChoosePlayer02();
            // Back comes one frame after the choice, while the owned outfit is still being put on;
            // ninety frames then let the menu return.
            PlayerLoop.RunFrame();
            HostPointer.Click(GameObject.Find("backButton"));
            PlayerLoop.RunFrames(90);

            Assert.Equal("MainMenu", startup.CurrentState.Name);
            Assert.Equal("player02", Get<EquipmentService>().GetEquippedEquipment(CategoryType.CHARACTER)[0].ItemType);
        }

        [Fact]
        public void TheDressingRoomsBackAfterPreviewingAnUnownedOutfitReturnsToTheMenuInTheWornOutfit()
        {
            PlayerPrefs.SetInt(SkipIntroRule.SKIP_INTRO_KEY, 1);
            // Nothing adds player02 to the inventory, so choosing it only previews it and back
            // leaves player01 equipped.
            LayerActivator startup = OpenTheDressingRoomAndChoosePlayer02();
            PlayerLoop.RunFrame();
            HostPointer.Click(GameObject.Find("backButton"));
            PlayerLoop.RunFrames(90);

            Assert.Equal("MainMenu", startup.CurrentState.Name);
            Assert.Equal("player01", Get<EquipmentService>().GetEquippedEquipment(CategoryType.CHARACTER)[0].ItemType);
        }
    }
}
