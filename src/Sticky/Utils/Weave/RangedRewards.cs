/*
 * Groups several WeaveItems under one range, built up by folding in other rewards that resolve to
 * the same bounds.
 */
using Sticky.Utils.Weave;
using System.Collections.Generic;

namespace Sticky.Utils.Weave
{
	public class RangedRewards : RangedRewardBase
	{
		private List<WeaveItem> items;

		public RangedRewards(RangedType rangedType, int startRange, int endRange, List<WeaveItem> items, float percentageOfVault) : base(rangedType, startRange, endRange, percentageOfVault)
		{
			this.items = items;
		}

		public IEnumerable<WeaveItem> Items
		{
			get { return this.items; }
		}

		/// <summary>
		/// Zero-quantity items are skipped. A non-positive share keeps the current one, so a later
		/// positive share overwrites the earlier share rather than adding to it.
		/// </summary>
		public void AggregateReward(WeaveItem item = default(WeaveItem), float percentageOfVault = 0)
		{
			if (item.Quantity > 0)
			{
				this.items.Add(item);
			}

			if (percentageOfVault > 0)
			{
				this.percentageOfVault = percentageOfVault;
			}
		}
	}
}
