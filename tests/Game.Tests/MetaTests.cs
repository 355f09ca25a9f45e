/*
 * Covers the meta game: a gachapon play that reaches the watch-ad offer and gets the no-ad error
 * popup, an ad button with no fill, the onboarding step kept across a restart, and the gachapon
 * cost and duplicate-loot conversion. The nested user service and factory are registered in the
 * global locator, so the user service built there answers every user lookup with failure and no
 * user. The nested ad button counts rewards instead of granting them.
 */
using System.Reflection;
using Sticky.Utils;
using Sticky.Utils.Ads;
using Sticky.Utils.Data;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MetaTests : EngineTest
    {
        /// <summary>The user service the ad requests read, standing in for the Weave one: no user.</summary>
        public class NoUserService : UserServiceBase
        {
            /// <summary>
            /// Keeps its data in a "testUsers" packet and passes the locator's GlobalEvents and
            /// LocalDataManager to the base.
            /// </summary>
            public NoUserService(IServiceLocator locator) : base(locator.Get<GlobalEvents>(), locator.Get<LocalDataManager>().GetDataPacket("testUsers"), locator.Get<LocalDataManager>()) { }
            public override ILoginService LoginService { get { return null; } }
            /// <summary>
            /// Both lookups answer at once with false and a null user.
            /// </summary>
            protected override void PerformGetUser(string userId, GetUserHandler callback) { callback(false, null); }
            protected override void PerformGetCurrentUser(GetUserHandler callback) { callback(false, null); }
        }

        public class NoUserServiceFactory : IServiceFactory<IUserService>
        {
            public IUserService Construct(IServiceLocator serviceLocator) { return new NoUserService(serviceLocator); }
        }

        public class CountingAdButton : ShowInterstitialButton
        {
            public int Rewards;
            /// <summary>
            /// Counts instead of granting, so the test can check that an unfilled ad gives no
            /// reward.
            /// </summary>
            protected override void GrantReward() { Rewards++; }
        }

        [Fact]
        public void APaidGachaponPlaysWatchAdOfferAnswersWithTheErrorPopupWhenNoAdIsFilled()
        {
            // Registered before any service is requested in this test.
            GlobalServiceLocator.Instance.SetFactory(new NoUserServiceFactory());
            var inventory = GlobalServiceLocator.Instance.Get<InventoryService>();
            int coins = inventory.GetItemQuantity("coin");
            // Adds exactly one play's cost. The final balance is expected to be the starting coins
            // plus the last loot's coin conversion, so the cost is spent.
            inventory.AttemptAddItemQuantity("coin", GachaponLootService.DEFAULT_COST, new ItemGainData("TEST"));

            // Script steps: skip the intro, open the gachapon, print texts, pay, open the capsule,
            // continue to the watch-ad offer, then press the ad button and print the state and
            // texts.
            string output = StartTests.RunStart("wait 0.1\nclick skipButton\nclick gachaponButton\ntexts\nclick payButton\nwait 0.1\nclick openButton\nclick continueButton\nstate\nclick adsButton\nstate\ntexts\nquit\n").Replace("\r", "");

            Assert.Contains("payButton: Play for 100", output);
            Assert.Contains("> state\nStartup: GachaponOffer\n", output);
            Assert.Contains("NoAdAvailable: NoAdAvailable\n", output);
            Assert.Contains("message: No ad is available right now. Please try again later.\n", output);
            Assert.Equal(coins + GlobalServiceLocator.Instance.Get<GachaponLootService>().LastLootCoinConversionAmount, inventory.GetItemQuantity("coin"));
        }

        [Fact]
        public void AnAdThatIsNotFilledGivesNoRewardAndShowsNoBanner()
        {
            GlobalServiceLocator.Instance.SetFactory(new NoUserServiceFactory());
            new GameObject("FlowLayerStack").AddComponent<FlowLayerStack>().Activator
                .PushStateMachine(Resources.Load<Sticky.Utils.NodeCore.StateMachineData>("Flow/Startup"), true, true, true);
            var go = new GameObject("adButton");
            // Unity delays Awake and OnEnable of components on an inactive object until it is
            // activated. Keeping the object inactive lets the private button field be set first.
            go.SetActive(false);
            Button button = go.AddComponent<Button>();
            CountingAdButton adButton = go.AddComponent<CountingAdButton>();
            // The button field is private, so reflection sets it.
            typeof(ShowInterstitialButton).GetField("button", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(adButton, button);
            go.SetActive(true);

            HostPointer.Click(go);
            PlayerLoop.RunFrame();

            Assert.Equal(0, adButton.Rewards);
            // With no fill, no reward is granted, the button stays interactable, and a message
            // object is shown.
            Assert.True(button.interactable);
            Assert.NotNull(GameObject.Find("message"));

            var adService = GlobalServiceLocator.Instance.Get<AdService>();
            bool? bannerShown = null;
            // The callback is expected to have run with false by the time ShowBanner returns.
            adService.ShowBanner(shown => bannerShown = shown, AdZones.MAIN_MENU_BANNER, AdSize.SmartBanner, AdPosition.Bottom);
            Assert.False(bannerShown);
            Assert.False(adService.CheckIsBannerShowing(AdZones.MAIN_MENU_BANNER));
        }

        [Fact]
        public void TheOnboardingStepIsKeptAcrossARestartAndItsRulesFollowIt()
        {
            GlobalServiceLocator.Instance.Get<OnboardingService>().SetStep(OnboardingStep.LevelUp);
            // Disposing the global locator acts as a restart: the next Get builds a new
            // OnboardingService that must read LevelUp back.
            GlobalServiceLocator.Instance.Dispose();

            var rule = new CurrentOnboardingStepRule();
            // desiredStep is private, so reflection sets it. rule.Valid then follows the service's
            // current step.
            typeof(CurrentOnboardingStepRule).GetField("desiredStep", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(rule, OnboardingStep.LevelUp);
            Assert.Equal(OnboardingStep.LevelUp, GlobalServiceLocator.Instance.Get<OnboardingService>().GetCurrentStep());
            Assert.True(rule.Valid);

            GlobalServiceLocator.Instance.Get<OnboardingService>().SetStep(OnboardingStep.Finish);
            Assert.False(rule.Valid);
        }

        [Fact]
        public void AGachaponPlayNeedsItsCostAndAnOwnedLootTurnsIntoCoins()
        {
            var inventory = GlobalServiceLocator.Instance.Get<InventoryService>();
            var loot = GlobalServiceLocator.Instance.Get<GachaponLootService>();
            // Removes every coin, so the play's cost cannot be paid.
            inventory.AttemptRemoveItemQuantity("coin", inventory.GetItemQuantity("coin"), new ItemDrainData("TEST"));
            int plays = 0;
            loot.GachaponPaidEvent += () => plays++;
            bool? paid = null;

            loot.PayForEntryToken(success => paid = success);
            Assert.False(loot.CanPay());
            // The callback ran with false, and GachaponPaidEvent was not raised.
            Assert.False(paid);
            Assert.Equal(0, plays);

            // Claims loot until the next item is one that cannot be held more than once.
            while (loot.GetNextLootItemConfig(true).CanHaveMultiple)
            {
                loot.ClaimLoot(true);
            }
            string itemType = loot.GetNextLootItemConfig(true).ItemType;
            // Owning one already makes the next claim a duplicate. That claim becomes coins, at
            // DuplicateLootService's value for its rarity, instead of a second item.
            inventory.AttemptAddItemQuantity(itemType, 1, new ItemGainData("TEST"));
            int coins = inventory.GetItemQuantity("coin");
            int duplicateCoins = GlobalServiceLocator.Instance.Get<DuplicateLootService>().GetBoostPackValueForRarity(loot.GetNextLootItemConfig(true));
            loot.ClaimLoot(true);

            Assert.Equal(duplicateCoins, loot.LastLootCoinConversionAmount);
            Assert.Equal(1, inventory.GetItemQuantity(itemType));
            Assert.Equal(coins + duplicateCoins, inventory.GetItemQuantity("coin"));
        }
    }
}
