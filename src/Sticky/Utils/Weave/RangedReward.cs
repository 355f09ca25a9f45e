/*
 * Pairs a rank, score or percentage range with the single WeaveItem it grants and a share of the
 * vault.
 */
using Sticky.Utils.Weave;

namespace Sticky.Utils.Weave
{
	public class RangedReward : RangedRewardBase
	{
		public readonly WeaveItem Item;

		public RangedReward(RangedType rangedType, int startRange, int endRange, WeaveItem item, float percentageOfVault) : base(rangedType, startRange, endRange, percentageOfVault)
		{
			this.Item = item;
		}
	}
}
