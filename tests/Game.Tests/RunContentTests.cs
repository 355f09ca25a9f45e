/*
 * Plays a run from the main menu and checks how its content reacts: kisses from a lady, stomps and
 * side hits from enemies, boost coins, the shield, the coin multiplier and boost pickups. StartRun
 * drives the flow to a running game with a live player. Touch reports a collider contact between
 * two objects, Enemy spawns a prefab from the enemy library, and RunSeconds advances the frame
 * loop by a span of time. Each test then reads the outcome from the stat logger, the inventory,
 * the boost and game services and the HUD texts.
 */
using System.Reflection;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Tracking;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class RunContentTests : EngineTest
    {
        /// <summary>Starts the program's flow (skipping the first start's intro) and its run from the main menu's play button; the run's player.</summary>
        private static Player StartRun()
        {
            PlayerPrefs.SetInt(SkipIntroRule.SKIP_INTRO_KEY, 1);
            new GameObject("FlowLayerStack").AddComponent<FlowLayerStack>().Activator
                .PushStateMachine(Resources.Load<StateMachineData>("Flow/Startup"), true, true, true);
            // Half a second of frames lets the startup screens appear before their buttons are
            // clicked; the frame count is the span divided by the frame time, rounded up, as in
            // RunSeconds.
            PlayerLoop.RunFrames(Mathf.CeilToInt(0.5f / PlayerLoop.FrameTime));
            HostPointer.Click(GameObject.Find("skipButton"));
            HostPointer.Click(GameObject.Find("playButton"));
            // A further second of frames lets the run start, so Player.PlayerInstance is set when
            // it is returned.
            PlayerLoop.RunFrames(Mathf.CeilToInt(1f / PlayerLoop.FrameTime));
            return Player.PlayerInstance;
        }

        private static void RunSeconds(float seconds)
        {
            // Rounding up means the loop never runs for less than the time asked: with a frame
            // time of 0.02, 0.5 seconds gives 25 frames and 0.51 seconds gives 26.
            PlayerLoop.RunFrames(Mathf.CeilToInt(seconds / PlayerLoop.FrameTime));
        }

        private static void Touch(Component a, Component b)
        {
            // Reports an "Enter" contact between the two objects' own 2D colliders; GetComponent
            // looks only on each object's own GameObject, so a collider held by a child is not
            // found.
            Physics2D.Contact(a.GetComponent<Collider2D>(), b.GetComponent<Collider2D>(), "Enter");
        }

        private static GameObject Enemy(EnemyType type, Vector3 position)
        {
            GameObject enemy = Object.Instantiate(Get<EnemyLibrary>().GetPrefab(type), position, Quaternion.identity);
            // One frame lets the spawned enemy start up before the test touches it.
            PlayerLoop.RunFrame();
            return enemy;
        }

        [Fact]
        public void AKissedLadySendsHerKissesToTheHudAndTheyAreCountedOnce()
        {
            Player player = StartRun();
            LadySpawner spawner = new GameObject("LadySpawner").AddComponent<LadySpawner>();
            spawner.transform.position = player.transform.position + new Vector3(1f, 0f, 0f);
            // The spawner is told two kisses are to be given, which is the count the asserts below
            // expect in the stats and on the HUD.
            spawner.SetKissesGiven(2);
            spawner.Spawn(0);
            PlayerLoop.RunFrame();
            Lady lady = spawner.GetComponentInChildren<Lady>();

            // The second touch comes half a second after the first and must not count again: the
            // asserts expect the lady's two kisses once, not four.
            Touch(player, lady);
            RunSeconds(0.5f);
            Touch(player, lady);
            RunSeconds(3f);

            Assert.True(lady.HasBeenKissed);
            StatLogger stats = Get<StatLogger>();
            Assert.Equal(2f, stats.GetTotalForStatsOfType("SessionKissesReceived"));
            Assert.Equal(2f, stats.GetStat(GetLadyType(lady).ToString(), "SessionKissesReceived"));
            // The HUD's kisses text must show the same count as the stats.
            Assert.Equal("2", GameObject.Find("kisses").GetComponent<Text>().text);
        }

        private static LadyType GetLadyType(Lady lady)
        {
            // The lady's config sits in a non-public instance field, read by reflection to get the
            // type her kisses are logged under; if the field is renamed, GetField returns null and
            // the call throws.
            return ((LadyConfig)typeof(Lady).GetField("ladyConfig", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lady)).LadyType;
        }

        [Fact]
        public void AStompKillsTheEnemyWhileASideHitKillsThePlayer()
        {
            Player player = StartRun();
            // Placed apart from the player, so only the touches the test tells of meet it.
            GameObject bird = Enemy(EnemyType.BIRD, player.transform.position + Vector3.up * 3f);
            GameObject charger = Enemy(EnemyType.CHARGER, player.transform.position + Vector3.right * 3f);

            // The player touching the bird's Foot child collider counts as a stomp: the bird is
            // destroyed and counted as killed while the run goes on.
            Physics2D.Contact(player.GetComponent<Collider2D>(), bird.transform.Find("Foot").GetComponent<Collider2D>(), "Enter");
            PlayerLoop.RunFrame();
            // Unity's overloaded == reports a destroyed object as null, so this checks
            // destruction; Assert.Null would still see the live C# reference.
            Assert.True(bird == null);
            Assert.Equal(1f, Get<StatLogger>().GetStat("BIRD", "SessionEnemyTypesKilled"));
            Assert.True(Get<GameService>().IsRunning);

            // Touching the charger's own collider rather than a foot is a side hit: the run ends
            // and the charger is listed among the causes of death.
            Touch(player, charger.transform);
            PlayerLoop.RunFrame();
            Assert.True(Get<GameService>().IsGameEnded);
            Assert.Contains(EnemyType.CHARGER, player.CausesOfDeath);
            // The stomped bird's coins (the coinsDroppedBird rule) reach the inventory as its effect's particles die.
            int coins = Get<InventoryService>().GetItemQuantity("coin");
            RunSeconds(5.5f);
            Assert.Equal(coins + 3, Get<InventoryService>().GetItemQuantity("coin"));
        }

        [Fact]
        public void AnEnemyKilledUnderTheCoinBubbleSpraysBoostCoinsThatArePickedUpIntoTheInventory()
        {
            Player player = StartRun();
            // Far to the side, so that only the coin the test tells of reaches the player.
            GameObject bird = Enemy(EnemyType.BIRD, player.transform.position + Vector3.right * 20f);
            // The bubble is on before the stomp, and the kill under it is expected to spray the 15
            // boost coins counted next.
            Get<BoostService>().AttemptActivateBoost(BoostType.COIN_BUBBLE);
            int coins = Get<InventoryService>().GetItemQuantity("coin");

            Physics2D.Contact(player.GetComponent<Collider2D>(), bird.transform.Find("Foot").GetComponent<Collider2D>(), "Enter");
            PlayerLoop.RunFrame();
            BoostCoin[] sprayed = Object.FindObjectsOfType<BoostCoin>();
            Assert.Equal(15, sprayed.Length);
            // After 0.3 seconds one sprayed coin is touched, and the 1.5 seconds that follow let
            // its pickup reach the inventory, which must gain exactly one coin.
            RunSeconds(0.3f);
            Touch(player, sprayed[0]);
            RunSeconds(1.5f);

            Assert.Equal(coins + 1, Get<InventoryService>().GetItemQuantity("coin"));
        }

        [Fact]
        public void AShieldAbsorbsOneSideHitAndEndsThere()
        {
            Player player = StartRun();
            // The shield is on before the two chargers spawn one unit to either side.
            Get<BoostService>().AttemptActivateBoost(BoostType.SHIELD);
            GameObject first = Enemy(EnemyType.CHARGER, player.transform.position + Vector3.right);
            GameObject second = Enemy(EnemyType.CHARGER, player.transform.position + Vector3.left);

            Touch(player, first.transform);
            PlayerLoop.RunFrame();
            // The shield takes the first side hit: the charger is destroyed, the shield ends and
            // the run goes on.
            Assert.True(first == null);
            Assert.False(Get<BoostService>().IsBoostActive(BoostType.SHIELD));
            Assert.False(Get<GameService>().IsGameEnded);

            Touch(player, second.transform);
            // No frame is run here, because the unshielded hit ends the game within the contact
            // call itself.
            Assert.True(Get<GameService>().IsGameEnded);
        }

        [Fact]
        public void CoinsPickedUpUnderTheCoinMultiplierAreMultipliedIntoTheInventoryAtTheRunsEnd()
        {
            Player player = StartRun();
            InventoryService inventory = Get<InventoryService>();
            int before = inventory.GetItemQuantity("coin");
            CoinPoolService pool = Get<CoinPoolService>();
            // The first coin is touched before the multiplier is on; the two after it are touched
            // while it is.
            Touch(player, pool.GetCoin());
            Get<BoostService>().AttemptActivateBoost(BoostType.COIN_MULTIPLIER);
            Touch(player, pool.GetCoin());
            Touch(player, pool.GetCoin());
            RunSeconds(1.5f);

            Assert.True(Get<BoostCoinMultiplierService>().HasBeenActivated);
            // The test expects only the two coins touched after activation to be multiplied,
            // giving 2 extra coins at 2X.
            Assert.Equal(2, Get<BoostCoinMultiplierService>().MultipliedCoinAmountWithoutPickedUpCoins);
            player.Die(EnemyType.WATER);
            PlayerLoop.RunFrame();
            // After death the inventory holds the 3 coins picked up plus the 2 extra from the
            // multiplier, so before + 5.
            Assert.Equal(before + 3 + 2, inventory.GetItemQuantity("coin"));
            // The result shows the multiplier and counts the run's coins up to the multiplied amount.
            GameObject.Find("canvas").GetComponent<Animator>().Play("IdleInScreen");
            // The result canvas's idle animation is played directly, and the wait lets the
            // count-up finish before its texts are read.
            RunSeconds(5f);
            Assert.Equal("2X", GameObject.Find("boostMultiplier").GetComponent<Text>().text);
            Assert.Equal("+5", GameObject.Find("coinsAdded").GetComponent<Text>().text);
        }

        [Fact]
        public void ABoostPickedUpInTheTowerAndOneTakenFromTheInventoryPutTheirEffectsOnThePlayerUntilTheyEnd()
        {
            // One boost item is put in the inventory before the run starts; clicking it below is
            // expected to activate the shield and use the item up.
            Get<InventoryService>().AttemptAddItemQuantity("boost2", 1, new Sticky.Utils.Weave.ItemGainData("TEST"));
            Player player = StartRun();
            // The rules spawn a pickup within 5 to 10 seconds.
            RunSeconds(10f);
            BoostPickup pickup = Object.FindObjectOfType<BoostPickup>();
            // The type is read before the touch, since the pickup is destroyed by it.
            BoostType picked = pickup.BoostType;
            Touch(player, pickup);
            PlayerLoop.RunFrame();
            Assert.True(pickup == null);
            Assert.True(Get<BoostService>().IsBoostActive(picked));
            Assert.NotEmpty(player.GetComponentsInChildren<BoostEffect>());

            // Clicking the inventory boost's HUD button activates the shield at once and takes the
            // item out of the inventory.
            HostPointer.Click(GameObject.Find("BoostItem(Clone)"));
            Assert.True(Get<BoostService>().IsBoostActive(BoostType.SHIELD));
            Assert.Equal(0, Get<InventoryService>().GetItemQuantity("boost2"));

            // After 10.5 more seconds the shield has ended, and no boost effect is left on the
            // player.
            RunSeconds(10.5f);
            Assert.False(Get<BoostService>().IsBoostActive(BoostType.SHIELD));
            Assert.Empty(player.GetComponentsInChildren<BoostEffect>());
        }
    }
}
