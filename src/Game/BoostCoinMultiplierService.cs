using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// Counts, for the run, the coins picked up while the coin multiplier boost is active, and what
    /// the multiplier adds on top of them.
    /// </summary>
    public class BoostCoinMultiplierService : IService
    {
        private readonly BoostService boostService;
        private readonly RuleService ruleService;
        private int coinsPickedUpWhileActive;

        public BoostCoinMultiplierService()
        {
            boostService = GlobalServiceLocator.Instance.Get<BoostService>();
            ruleService = GlobalServiceLocator.Instance.Get<RuleService>();
            GlobalEvents globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            globalEvents.Subscribe<GameStartedEvent>(OnGameStartedEvent);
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

        private void OnGameStartedEvent(GameStartedEvent gameStartedEvent)
        {
            HasBeenActivated = false;
            coinsPickedUpWhileActive = 0;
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
