/*
 * Holds a leaderboard that runs between UTC start and end dates, with an optional entry fee, a
 * vault and ranged rewards. A player's rewards are found by matching their rank or score against
 * each range, with percentage ranges converted to ranks through the participant count. A grouped
 * view of all rewards is cached and rebuilt when the participant count differs from the count it
 * was built with. Paying the fee raises a local event and then a global one, and Aggregate
 * overwrites this state from another instance.
 */
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using System;
using System.Collections.Generic;

namespace Sticky.Utils.Weave
{
	public class TimedLeaderboardConfigData : LeaderboardConfigData
	{
		public delegate void EntryFeePaidHandler(TimedLeaderboardConfigData leaderboard, bool wasAlreadyPaid);
		public event EntryFeePaidHandler EntryFeePaidEvent = null;

		private DateTime startDateUTC;
		private DateTime endDateUTC;
		private bool rewardWasGenerated;
		private string entryFeeItem;
		private int entryFeeQuantity;
		private int entryFeeDepositQuantity;
		private string entryFeeDepositItem;
		private bool entryFeePaid;
		/// <summary>
		/// Starts at -1 until a count is set. The percentage conversion treats any value below 100
		/// as 100.
		/// </summary>
		private int participants = -1;
		private Vault vault;
		private RangedReward[] unsortedRangedRewards;
		private RangedRewards[] sortedAggregatedRewardsIncludingVaultRewards;
		/// <summary>
		/// Holds the participant count the cached grouping was built for. A mismatch with
		/// participants triggers a rebuild.
		/// </summary>
		private int sortedAggregatedRewardsIncludingVaultRewardsParticipants = -1;

		public TimedLeaderboardConfigData(string leaderboardID, bool higherIsBetter, bool isIncremental, DateTime startDate, DateTime endDate, bool rewardWasGenerated, string entryFeeItem, int entryFeeQuantity, string entryFeeDepositItem, int entryFeeDepositQuantity, bool entryFeePaid, int participants, Vault vault, RangedReward[] unsortedRangedRewards, int limit = -1, bool syncToServer = true)
		: base(leaderboardID, leaderboardID, higherIsBetter, isIncremental, limit, syncToServer)
		{
			this.startDateUTC = startDate;
			this.endDateUTC = endDate;
			this.rewardWasGenerated = rewardWasGenerated;
			this.entryFeeItem = entryFeeItem;
			this.entryFeeQuantity = entryFeeQuantity;
			this.entryFeeDepositItem = entryFeeDepositItem;
			this.entryFeeDepositQuantity = entryFeeDepositQuantity;
			this.entryFeePaid = entryFeePaid;
			this.participants = participants;
			this.vault = vault;
			this.unsortedRangedRewards = unsortedRangedRewards;
		}

		/// <summary>
		/// Compared against the current UTC time on every read, so it turns true once the end date
		/// passes.
		/// </summary>
		public bool HasEnded { get { return this.endDateUTC < DateTime.UtcNow; } }
		public DateTime StartDateUTC { get { return this.startDateUTC; } }
		public DateTime EndDateUTC { get { return this.endDateUTC; } }
		public bool RewardWasGenerated { get { return this.rewardWasGenerated; } }
		public bool HasEntryFee { get { return !String.IsNullOrEmpty(this.entryFeeItem); } }
		public string EntryFeeItem { get { return this.entryFeeItem; } }
		public int EntryFeeQuantity { get { return this.entryFeeQuantity; } }
		public int EntryFeeDepositQuantity { get { return this.entryFeeDepositQuantity; } }
		public string EntryFeeDepositItem { get { return this.entryFeeDepositItem; } }
		/// <summary>
		/// True whenever there is no fee, whatever the stored flag says.
		/// </summary>
		public bool EntryFeePaid { get { return (HasEntryFee == false) || this.entryFeePaid; } }
		public int Participants { get { return this.participants; } }
		public Vault Vault { get { return this.vault; } }
		public RangedReward[] UnsortedRangedRewards { get { return this.unsortedRangedRewards; } }

		public RangedRewards[] SortedAggregatedRewardsIncludingVaultRewards
		{
			get
			{
				// Only the participant count is checked here. Reward or vault changes trigger a
				// rebuild only because Aggregate resets the cached count.
				if (sortedAggregatedRewardsIncludingVaultRewardsParticipants != participants)
				{
					sortedAggregatedRewardsIncludingVaultRewards = GetAggregatedRewardsByRankOrScoreRangeIncludingVaultRewards().ToArray();
					sortedAggregatedRewardsIncludingVaultRewardsParticipants = participants;
				}

				return sortedAggregatedRewardsIncludingVaultRewards;
			}
		}

		public void SetParticipants(int participants)
		{
			this.participants = participants;
		}

		/// <summary>
		/// Setting the current value again returns early. Events fire only on a change from unpaid
		/// to paid, and marking the fee unpaid raises nothing.
		/// </summary>
		public void SetEntryPaid(bool paid, bool wasAlreadyPaid = false)
		{
			if (entryFeePaid == paid)
			{
				return;
			}

			entryFeePaid = paid;

			if (entryFeePaid)
			{
				if (EntryFeePaidEvent != null)
				{
					EntryFeePaidEvent(this, wasAlreadyPaid);
				}

				GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new EntryFeePaidEvent(LeaderboardID, entryFeeItem, entryFeeQuantity, wasAlreadyPaid));
			}
		}

		public void Aggregate(TimedLeaderboardConfigData timedLeaderboardConfigData)
		{
			base.Aggregate(timedLeaderboardConfigData);

			this.startDateUTC = timedLeaderboardConfigData.StartDateUTC;
			this.endDateUTC = timedLeaderboardConfigData.EndDateUTC;
			this.rewardWasGenerated = timedLeaderboardConfigData.RewardWasGenerated;
			this.entryFeeItem = timedLeaderboardConfigData.EntryFeeItem;
			this.entryFeeQuantity = timedLeaderboardConfigData.EntryFeeQuantity;
			// Reads the property rather than the field, so a source without an entry fee sets this
			// flag to true. No paid events are raised here.
			this.entryFeePaid = timedLeaderboardConfigData.EntryFeePaid;
			this.participants = timedLeaderboardConfigData.participants;
			// int.MinValue never matches a real count, which forces the next read of the grouped
			// rewards to rebuild even if the count is unchanged.
			this.sortedAggregatedRewardsIncludingVaultRewardsParticipants = int.MinValue;
			this.unsortedRangedRewards = timedLeaderboardConfigData.UnsortedRangedRewards;
			this.vault = timedLeaderboardConfigData.Vault;
		}

		public TimeSpan GetTimeSpawnLeftBeforeStarting()
		{
			// Duration() makes the result absolute, so once the leaderboard has started this
			// returns the time elapsed since the start instead of a negative span.
			return startDateUTC.Subtract(DateTime.UtcNow).Duration();
		}

		public TimeSpan GetTimeSpanLeft()
		{
			// The result is not made absolute, so it turns negative once the end date has passed.
			return endDateUTC.Subtract(DateTime.UtcNow);
		}

		public TimeSpan GetDuration()
		{
			return endDateUTC.Subtract(startDateUTC).Duration();
		}

		/// <summary>
		/// Checks both the configured rewards and any vault rewards. One player can qualify for
		/// several ranges at once.
		/// </summary>
		public List<RangedReward> GetRangedRewardsForRankAndScoreIncludingVaultRewards(int rank, int score)
		{
			var combinedRankedRewards = new List<RangedReward>();
			combinedRankedRewards.AddRange(unsortedRangedRewards);

			if (vault != null && vault.Rewards != null)
			{
				combinedRankedRewards.AddRange(vault.Rewards);
			}

			var rangedRewards = new List<RangedReward>();
			foreach (var rangedReward in combinedRankedRewards)
			{
				// Score ranges are tested against the score, inclusive at both ends, and skip the
				// rank check entirely.
				if (rangedReward.RangedType == RangedType.score)
				{
					if ((rangedReward.StartRange <= score) && rangedReward.EndRange >= score)
					{
						rangedRewards.Add(rangedReward);
					}

					continue;
				}

				var startRank = rangedReward.StartRange;
				var endRank = rangedReward.EndRange;
				if (rangedReward.RangedType == RangedType.percentage)
				{
					// With 1000 participants, a 1 to 10 percent range becomes ranks 1 to 100.
					startRank = rangedReward.GetStartRankFromPercentageRange(participants);
					endRank = rangedReward.GetEndRankFromPercentageRange(participants);
				}

				// Rank ranges and converted percentage ranges are inclusive at both ends.
				if ((startRank <= rank) && endRank >= rank)
				{
					rangedRewards.Add(rangedReward);
				}
			}

			return rangedRewards;
		}

		/// <summary>
		/// Items of the same ItemType are merged into the first one of that type found, a copy of
		/// the reward's own Item, so the rewards themselves stay unchanged.
		/// </summary>
		public List<WeaveItem> GetRewardItemsForRankAndScoreIncludingVaultRewards(int rank, int score)
		{
			var rewards = new List<WeaveItem>();

			var rangedRewards = GetRangedRewardsForRankAndScoreIncludingVaultRewards(rank, score);
			foreach (var reward in rangedRewards)
			{
				var found = false;
				// Matching by ItemType is a linear scan. The result keeps the order in which each
				// type first appears.
				foreach (var existingReward in rewards)
				{
					if (existingReward.ItemType == reward.Item.ItemType)
					{
						existingReward.Aggregate(reward.Item);
						found = true;
						break;
					}
				}

				if (!found)
				{
					rewards.Add(new WeaveItem(reward.Item.ItemType, reward.Item.Quantity));
				}
			}

			return rewards;
		}

		/// <summary>
		/// Groups configured and vault rewards by their resolved start and end ranks, so rewards
		/// covering the same band end up in one RangedRewards.
		/// </summary>
		private List<RangedRewards> GetAggregatedRewardsByRankOrScoreRangeIncludingVaultRewards()
		{
			var rankedRewards = new List<RangedRewards>();

			var combinedRankedRewards = new List<RangedReward>();
			combinedRankedRewards.AddRange(unsortedRangedRewards);
			if (vault != null && vault.Rewards != null)
			{
				combinedRankedRewards.AddRange(vault.Rewards);
			}

			foreach (var unsortedRangedReward in combinedRankedRewards)
			{
				// The first reward opens the first group with its raw range and type.
				if (rankedRewards.Count == 0)
				{
					var items = new List<WeaveItem>();
					var item = unsortedRangedReward.Item;
					// Zero-quantity items are left out of the list, but the group still carries
					// the reward's vault share.
					if (item.Quantity > 0)
					{
						items.Add(unsortedRangedReward.Item);
					}

					rankedRewards.Add(new RangedRewards(unsortedRangedReward.RangedType, unsortedRangedReward.StartRange, unsortedRangedReward.EndRange, items, unsortedRangedReward.PercentageOfVault));
					continue;
				}

				var startRank = unsortedRangedReward.StartRange;
				var endRank = unsortedRangedReward.EndRange;
				if (unsortedRangedReward.RangedType == RangedType.percentage)
				{
					startRank = unsortedRangedReward.GetStartRankFromPercentageRange(participants);
					endRank = unsortedRangedReward.GetEndRankFromPercentageRange(participants);
				}

				var found = false;
				foreach (var rankedReward in rankedRewards)
				{
					var rankedRewardStartRank = rankedReward.StartRange;
					var rankedRewardEndRank = rankedReward.EndRange;
					if (rankedReward.RangedType == RangedType.percentage)
					{
						rankedRewardStartRank = rankedReward.GetStartRankFromPercentageRange(participants);
						rankedRewardEndRank = rankedReward.GetEndRankFromPercentageRange(participants);
					}

					// Groups match on resolved bounds only. A rank range 1 to 10 and a percentage
					// range resolving to 1 to 10 merge, and the group keeps the type and raw range
					// of whichever reward came first.
					if ((startRank == rankedRewardStartRank) && (endRank == rankedRewardEndRank))
					{
						// Adds the item if its quantity is positive, and replaces the group's
						// vault share with the incoming share if that share is positive.
						rankedReward.AggregateReward(unsortedRangedReward.Item, unsortedRangedReward.PercentageOfVault);
						found = true;
						break;
					}
				}

				if (!found)
				{
					// A new group is appended at the end once any existing group has a lower
					// resolved start. The loop stops at the first such group, and if no group has
					// a lower start, no group is added.
					for (var i = 0; i < rankedRewards.Count; i++)
					{
						var rankedReward = rankedRewards[i];
						var rankedRewardStartRank = rankedReward.StartRange;
						if (rankedReward.RangedType == RangedType.percentage)
						{
							rankedRewardStartRank = rankedReward.GetStartRankFromPercentageRange(participants);
						}

						if (startRank > rankedRewardStartRank)
						{
							var items = new List<WeaveItem>();
							if (unsortedRangedReward.Item.Quantity > 0)
							{
								items.Add(unsortedRangedReward.Item);
							}

							rankedRewards.Add(new RangedRewards(unsortedRangedReward.RangedType, unsortedRangedReward.StartRange, unsortedRangedReward.EndRange, items, unsortedRangedReward.PercentageOfVault));
							break;
						}
					}
				}
			}

			return rankedRewards;
		}
	}
}
