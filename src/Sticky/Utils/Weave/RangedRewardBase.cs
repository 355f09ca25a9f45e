/*
 * Stores a reward range and resolves it to concrete bounds. Score and rank ranges are returned as
 * stored, while percentage ranges are scaled by the participant count.
 */
using Sticky.Utils.Weave;
using UnityEngine;

namespace Sticky.Utils.Weave
{
	public abstract class RangedRewardBase
	{
		protected RangedType rangedType;
		protected int startRange;
		protected int endRange;
		protected float percentageOfVault;

		protected RangedRewardBase(RangedType rangedType, int startRange, int endRange, float percentageOfVault)
		{
			this.rangedType = rangedType;
			this.startRange = startRange;
			this.endRange = endRange;
			this.percentageOfVault = percentageOfVault;
		}

		public RangedType RangedType
		{
			get { return this.rangedType; }
		}

		public int StartRange
		{
			get { return this.startRange; }
		}

		public int EndRange
		{
			get { return this.endRange; }
		}

		public float PercentageOfVault
		{
			get { return this.percentageOfVault; }
		}

		public int GetStartRankOrScore(int participants)
		{
			switch (RangedType)
			{
				case RangedType.score:
				case RangedType.rank:
					return StartRange;
				case RangedType.percentage:
					return GetStartRankFromPercentageRange(participants);
			}

			// Any RangedType other than score, rank or percentage yields -1.
			return -1;
		}

		public int GetEndRankOrScore(int participants)
		{
			switch (RangedType)
			{
				case RangedType.score:
				case RangedType.rank:
					return EndRange;
				case RangedType.percentage:
					return GetEndRankFromPercentageRange(participants);
			}

			return -1;
		}

		public int GetStartRankFromPercentageRange(int participants)
		{
			// Fewer than 100 participants are treated as 100, so the step is never below 1.
			if (participants < 100)
			{
				participants = 100;
			}

			// participants / 100 is integer division before conversion to float, so 250
			// participants give a step of 2, not 2.5.
			float step = participants / 100;
			// With 1000 participants (step 10), StartRange 11 gives 110 - 9 = 101, the first rank
			// of that band.
			return Mathf.RoundToInt((StartRange * step) - (step - 1));
		}

		public int GetEndRankFromPercentageRange(int participants)
		{
			if (participants < 100)
			{
				participants = 100;
			}

			float step = participants / 100;
			// With the same step, EndRange 20 gives 200, so the 11 to 20 percent band covers ranks
			// 101 to 200 inclusive.
			return Mathf.RoundToInt(EndRange * step);
		}
	}
}
