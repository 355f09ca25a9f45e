using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// One play of the gachapon: on start it draws whether the first prize is won, with the
    /// fourth pick's win chance (the "fourthPickWinChance" rule), and shows it in the crystal ball; on stop the ball goes back to
    /// undefined.
    /// </summary>
    public class GachaponGameScopedService : BasicScopedService
    {
        /// <summary>
        /// The default of the "fourthPickWinChance" rule.
        /// </summary>
        public const float DEFAULT_WIN_CHANCE = 0.25f;

        public bool WonFirstPrize { get; private set; }

        public override void Start()
        {
            base.Start();

            WonFirstPrize = Random.value < GlobalServiceLocator.Instance.Get<RuleService>().GetFloatRule(WeaveRuleIDs.GACHAPON_FOURTH_PICK_WIN_CHANCE, DEFAULT_WIN_CHANCE).Value;
            GlobalServiceLocator.Instance.Get<GachaponCrystalBallStateService>().SetState(WonFirstPrize ? CrystalBallState.WIN : CrystalBallState.LOSE);
        }

        public override void Stop()
        {
            base.Stop();

            GlobalServiceLocator.Instance.Get<GachaponCrystalBallStateService>().SetState(CrystalBallState.UNDEFINED);
        }
    }
}
