using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// Valid when the loot the current gachapon play gives is the jackpot, which has its own claim.
    /// </summary>
    public class GachaponJackpotWonRule : Rule
    {
        public override bool Valid
        {
            get
            {
                bool firstPrize = GlobalServiceLocator.Instance.Get<GachaponGameScopedService>().WonFirstPrize;
                return GlobalServiceLocator.Instance.Get<GachaponLootService>().GetNextLootItemConfig(firstPrize).ItemType == ItemType.JACKPOT;
            }
        }
    }
}
