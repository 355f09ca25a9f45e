/*
 * Tests of coupon claims, gachapon plays, duplicate conversion, the jackpot vault and the error
 * dialog, run against the base class's server. LogIn registers a user and logs them in. SetRules
 * writes rule values into the server's rule list and makes RuleService fetch them. Both wait with
 * RunUntil until their callback or event fires. Some tests drive the UI through
 * StartTests.RunStart scripts, while others call the services directly and wait for their server
 * answers.
 */
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class RewardTests : WeaveServerTest
    {
        private void LogIn(string username)
        {
            Register(username, "secret1");
            bool? loggedIn = null;
            // loggedIn stays null until the callback fires, so RunUntil waits for the server's
            // answer whether the login succeeded or failed.
            Get<WeaveLoginService>().PerformWeaveLoginRequest(username, "secret1", false, (success, silent, error, auth) => loggedIn = success);
            RunUntil(() => loggedIn != null);
        }

        /// <summary>The server's rules as these values say, fetched by the game.</summary>
        private void SetRules(params (string key, string value)[] rules)
        {
            foreach ((string key, string value) in rules)
            {
                // Removing the key's old entry first keeps one entry per key, so a later call
                // overrides an earlier value.
                server.Rules.RemoveAll(r => r.key == key);
                server.Rules.Add((key, value, 1));
            }
            bool retrieved = false;
            // Any answer sets retrieved, so the wait ends on a failed fetch too; each call adds a
            // new handler with its own flag.
            Get<RuleService>().RulesRetrievedEvent += (success, changed, error) => retrieved = true;
            Get<RuleService>().RetrieveRules();
            RunUntil(() => retrieved);
        }

        [Fact]
        public void ACouponGivesItsCoinsThroughTheRewardPopupOnceAndThenSaysItWasClaimed()
        {
            // The coupon is claimed by a logged-in user.
            LogIn("anna");

            // Claims WELCOME, reads the state and texts, clicks next, then types and claims the
            // same code a second time.
            string output = StartTests.RunStart("wait 0.1\nclick skipButton\nclick settingsButton\ntype code WELCOME\nclick claimButton\nwait 0.5\nstate\ntexts\nclick nextButton\n"
                + "type code WELCOME\nclick claimButton\nwait 0.5\nstate\ntexts\nquit\n").Replace("\r", "");

            Assert.Contains("ClaimReward: ClaimReward\n", output);
            Assert.Contains("coinQuantity: 100\n", output);
            Assert.Contains("claimStatus: This gift was already claimed.\n", output);
            // The inventory holds 100 coins, not 200, so the second claim gave nothing.
            Assert.Equal(100, Get<InventoryService>().GetItemQuantity("coin"));
            // The locator answers both service types with the same object.
            Assert.Same(Get<GameRewardService>(), Get<RewardService>());
            // The claimed popup is not the last popup after a restart.
            Sticky.Utils.Services.GlobalServiceLocator.Instance.Dispose();
            Assert.Null(Get<RewardPopupService>().LastPopupReward);
        }

        [Fact]
        public void APaidGachaponPlayEndsOnItsClaimScreenWithThePrizeInTheInventory()
        {
            InventoryService inventory = Get<InventoryService>();
            // Exactly the default cost in coins, enough for one paid play.
            inventory.AttemptAddItemQuantity("coin", GachaponLootService.DEFAULT_COST, new ItemGainData("TEST"));
            string prize = null;
            // The prize's item type is taken from the event so the inventory can be checked for
            // it.
            Get<GachaponLootService>().RewardClaimedEvent += (cost, item, jackpot) => prize = item.ItemType;

            string output = StartTests.RunStart("wait 0.1\nclick skipButton\nclick gachaponButton\nclick payButton\nwait 0.1\nclick openButton\nstate\nquit\n").Replace("\r", "");

            Assert.Contains("> state\nStartup: GachaponLootClaim\n", output);
            Assert.True(inventory.GetItemQuantity(prize) > 0);
        }

        [Fact]
        public void ADuplicateTurnsIntoTheCoinsOfItsRaritysRule()
        {
            InventoryService inventory = Get<InventoryService>();
            inventory.AttemptAddItemQuantity("player02", 1, new ItemGainData("TEST"));
            // Each case gives a rarity, the rule key of the one pool that gets weight, the item
            // that pool yields and the coins a duplicate of that rarity returns.
            foreach ((string rarity, string pool, string itemType, int coins) in new[] { ("Rare", "rarePoolWeight", "player02", 50), ("Common", "commonPoolWeight", "trail01", 10) })
            {
                // Every pool weight is zeroed and only this case's pool set to 1, so the loot must
                // come from that pool.
                SetRules(("commonPoolWeight", "0"), ("rarePoolWeight", "0"), ("consumablePoolWeight", "0"), ("jackpotPoolWeight", "0"), (pool, "1"), ("duplicate" + rarity + "ReturnValue", coins.ToString()));
                // Built after SetRules, so this case's service is constructed once the rules just
                // fetched are in place.
                GachaponLootService loot = new GachaponLootServiceFactory().Construct(Sticky.Utils.Services.GlobalServiceLocator.Instance);
                int before = inventory.GetItemQuantity("coin");

                loot.ClaimLoot(true);

                // In the Rare case this is 50, and the coin count rises by exactly 50 while
                // player02 stays at quantity 1.
                Assert.Equal(coins, loot.LastLootCoinConversionAmount);
                Assert.Equal(before + coins, inventory.GetItemQuantity("coin"));
                Assert.Equal(1, inventory.GetItemQuantity(itemType));
            }
        }

        [Fact]
        public void APlayAddsToTheVaultAndTheJackpotGivesTheVaultsCoins()
        {
            LogIn("anna");
            // Each paid play adds 10 to the vault.
            SetRules(("gachaponAddedVaultAmount", "10"));
            InventoryService inventory = Get<InventoryService>();
            GachaponLootService loot = Get<GachaponLootService>();
            ClusterVaultService vault = Get<ClusterVaultService>();
            // Coins for exactly two plays, so after both the inventory holds none of them.
            inventory.AttemptAddItemQuantity("coin", 2 * loot.Cost, new ItemGainData("TEST"));

            loot.PayForEntryToken(paid => { });
            // The vault's amount changes only once the server answers, so the test waits for 10
            // and then for 20.
            RunUntil(() => vault.AmountInVault == 10);
            loot.PayForEntryToken(paid => { });
            RunUntil(() => vault.AmountInVault == 20);
            bool wonJackpot = false;
            loot.RewardClaimedEvent += (cost, item, jackpot) => wonJackpot = jackpot;
            loot.ClaimJackpot();
            // The jackpot result also arrives through the event, after the server's answer.
            RunUntil(() => wonJackpot);

            // Both play costs were spent, so the 20 coins are the vault's contents, and the vault
            // is left empty.
            Assert.Equal(20, inventory.GetItemQuantity("coin"));
            Assert.Equal(0, vault.AmountInVault);
        }

        [Fact]
        public void APlayWithoutTheCoinsOpensTheStoreShowingWhatIsMissing()
        {
            // With no coins, pay opens the Store layer over the Gachapon screen.
            string output = StartTests.RunStart("wait 0.1\nclick skipButton\nclick gachaponButton\nclick payButton\nstate\ntexts\nquit\n").Replace("\r", "");

            Assert.Contains("Startup: Gachapon\nStore: Store\n", output);
            Assert.Contains("needMoreCoins: You need 100  more\n", output);
        }

        [Fact]
        public void TheErrorDialogResolvesAConnectionErrorOnlyOnceTheServerAnswers()
        {
            // The dialog needs a flow layer stack to be shown on.
            new GameObject("FlowLayerStack").AddComponent<FlowLayerStack>().Activator
                .PushStateMachine(Resources.Load<StateMachineData>("Flow/Startup"), true, true, true);
            var resolved = new System.Collections.Generic.List<bool>();
            foreach (string errorType in new[] { Errors.NO_INTERNET_CONNECTION, Errors.NOT_FOUND })
            {
                // With the server up, a connection error resolves to true once ok is clicked,
                // while NOT_FOUND adds false; the count waited for is the results so far.
                Get<ErrorPopupService>().ShowErrorDialog(new RequestError(errorType), (errorResolved, layer) => resolved.Add(errorResolved), "ANY");
                PlayerLoop.RunFrame();
                HostPointer.Click(GameObject.Find("okButton"));
                RunUntil(() => resolved.Count == (errorType == Errors.NOT_FOUND ? 2 : 1));
            }
            // Once the server is gone, ok on a connection error gets no answer and the error stays
            // unresolved.
            server.Dispose();
            Get<ErrorPopupService>().ShowErrorDialog(new RequestError(Errors.NO_INTERNET_CONNECTION), (errorResolved, layer) => resolved.Add(errorResolved), "ANY");
            PlayerLoop.RunFrame();
            HostPointer.Click(GameObject.Find("okButton"));
            RunUntil(() => resolved.Count == 3);

            Assert.Equal(new[] { true, false, false }, resolved);
        }
    }
}
