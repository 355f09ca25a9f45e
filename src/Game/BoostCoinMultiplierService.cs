using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// Counts, for the run, the coins picked up while the coin multiplier boost is active, and what
    /// the multiplier adds on top of them, which go into the inventory as the run ends. Scoped to the run.
    /// </summary>
    public class BoostCoinMultiplierService : BasicScopedService
    {
        private readonly BoostService boostService;
        private readonly RuleService ruleService;
        private int coinsPickedUpWhileActive;

        public BoostCoinMultiplierService()
        {
            boostService = GlobalServiceLocator.Instance.Get<BoostService>();
            ruleService = GlobalServiceLocator.Instance.Get<RuleService>();
            GlobalEvents globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            globalEvents.Subscribe<BoostActivatedEvent>(OnBoostActivatedEvent);
            globalEvents.Subscribe<CoinPickedUpEvent>(OnCoinPickedUpEvent);
        }

        /// <summary>
        /// Whether the coin multiplier was activated in this run.
        /// </summary>
        public bool HasBeenActivated { get; private set; }

        /// <summary>
        /// The extra coins: those picked up while it was active, times the multiplier less one.
        /// </summary>
        public int MultipliedCoinAmountWithoutPickedUpCoins
        {
            get { return coinsPickedUpWhileActive * (ruleService.GetIntRule(WeaveRuleIDs.BOOST_COIN_MULTIPLIER_AMOUNT, 2).Value - 1); }
        }

        public override void Start()
        {
            base.Start();
            HasBeenActivated = false;
            coinsPickedUpWhileActive = 0;
        }

        public override void Stop()
        {
            base.Stop();
            if (MultipliedCoinAmountWithoutPickedUpCoins > 0)
            {
                GlobalServiceLocator.Instance.Get<InventoryService>().AttemptAddItemQuantity("coin", MultipliedCoinAmountWithoutPickedUpCoins, new ItemGainData("BOOST_COIN_MULTIPLIER"));
            }
        }

        private void OnBoostActivatedEvent(BoostActivatedEvent boostActivatedEvent)
        {
            if (boostActivatedEvent.BoostType == BoostType.COIN_MULTIPLIER)
            {
                HasBeenActivated = true;
            }
        }

        private void OnCoinPickedUpEvent(CoinPickedUpEvent coinPickedUpEvent)
        {
            if (boostService.IsBoostActive(BoostType.COIN_MULTIPLIER))
            {
                coinsPickedUpWhileActive += coinPickedUpEvent.Amount;
            }
        }
    }
}
