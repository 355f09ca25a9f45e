/*
 * Turns rank ranges, plus an optional vault whose share is split per rank, into non-overlapping
 * rank tiers, each listing every reward that covers it. UpdateRewards stores the inputs, rewrites
 * the vault rewards into per-rank amounts, joins them to the other rewards and calls SortRewards,
 * which rebuilds the tier array. The lookup methods read the array that the last UpdateRewards
 * built. OrderedRangedReward holds one tier and Reward one merged item amount.
 */
using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils.Weave;
using System.Linq;

namespace Game
{
    public class OrderRangedRewardHolder
    {

        public Vault vault;

        public RangedReward[] rewards;

        OrderedRangedReward[] orderRewards;

        int participants;

        public OrderRangedRewardHolder(Vault vault, RangedReward[] rewards, int participants)
        {
            UpdateRewards(vault,rewards,participants);
        }

        public void UpdateRewards(Vault vault, RangedReward[] rewards, int participants)
        {
            this.vault = vault;
            this.rewards = rewards;
            this.participants = participants;

            if (vault != null)
            {
                int quantityToDistribute = vault.Item.ItemQuantity;

                for (int i = 0; i < vault.Rewards.Length; ++i)
                {
                    RangedReward vaultReward = vault.Rewards[i];
                    // A vault entry's share is PercentageOfVault percent of the vault quantity:
                    // 1000 items at 25 gives 250.
                    int qtyForReward = Mathf.RoundToInt(((float)quantityToDistribute / 100) * vaultReward.PercentageOfVault);
                    int numberOfRanksOrPlayersInReward = 1;
                    if (vaultReward.GetStartRankOrScore(participants) != vaultReward.GetEndRankOrScore(participants))
                    {
                        // Range size is end minus start plus one: ranks 2 to 5 count as 4, so
                        // 250 is split four ways.
                        numberOfRanksOrPlayersInReward = vaultReward.GetEndRankOrScore(participants) - vaultReward.GetStartRankOrScore(participants) + 1;

                    }

                    // Per-rank amount: 250 over 4 ranks is 62.5, which Mathf.RoundToInt takes to
                    // 62 because halves round to the even number, and the percentage becomes 6.25
                    // per rank.
                    qtyForReward = Mathf.RoundToInt((float)qtyForReward / numberOfRanksOrPlayersInReward);
                    float percentagePerReward = (float)vaultReward.PercentageOfVault / numberOfRanksOrPlayersInReward;

                    // The replacement keeps the range but carries the per-rank quantity and
                    // percentage, and it is written into the vault's own Rewards array, so the
                    // caller's Vault object changes as well.
                    RangedReward newVaultReward = new RangedReward(vaultReward.RangedType, vaultReward.GetStartRankOrScore(participants), vaultReward.GetEndRankOrScore(participants), new WeaveItem(vaultReward.Item.ItemType, qtyForReward), percentagePerReward);
                    vault.Rewards[i] = newVaultReward;
                }

                // The field now holds the passed rewards followed by the split vault rewards;
                // without a vault it keeps the passed array.
                this.rewards = rewards.Concat(vault.Rewards).ToArray();

            }

            SortRewards();

        }

        /// <summary>
        /// Returns the first tier whose inclusive MinRange to MaxRange holds the rank, or null when
        /// none does, for example rank 0 or a rank past the highest range end.
        /// </summary>
        public OrderedRangedReward GetCurrentRangedReward(int rank)
        {
            return orderRewards.FirstOrDefault(x => x != null && TestRange(rank, x.MinRange, x.MaxRange));

        }

        public OrderedRangedReward GetNextRangedReward(int rank)
        {
            OrderedRangedReward current = GetCurrentRangedReward(rank);
            if (current != null)
            {
                // Tiers are stored in ascending rank order, so the previous entry is the tier with
                // better ranks; a rank in the first tier gets null.
                int currentLocationInRewards = System.Array.IndexOf(orderRewards, current);
                if (currentLocationInRewards < 1)
                {
                    return null;
                }

                return orderRewards[currentLocationInRewards - 1];
            }
            return null;
        }

        public OrderedRangedReward[] GetRangedRewards()
        {
            return orderRewards;
        }

        /// <summary>
        /// Builds tiers from rank 1 up to the highest range end. Each tier starts at the current
        /// rank and ends at the nearest boundary: the smallest end among ranges covering the start,
        /// or one before a range that begins later. Ranges 1-3 and 2-5 give tiers 1-1, 2-3 and 4-5;
        /// uncovered ranks, such as 2-3 between ranges 1-1 and 4-10, become tiers with no items.
        /// </summary>
        void SortRewards()
        {

            List<OrderedRangedReward> ordered = new List<OrderedRangedReward>();

            int maxrank = 0;

            foreach (RangedReward reward in rewards)
            {
                maxrank = Mathf.Max(maxrank, reward.GetEndRankOrScore(participants));
            }

            for (int i = 1; i <= maxrank; i++)
            {
                int start = i;
                int end = maxrank;
                foreach (RangedReward reward in rewards)
                {
                    // Ranges covering start shorten the tier to their end; ranges beginning
                    // inside the current tier cut it just before their start.
                    if (reward.GetStartRankOrScore(participants) <= start && reward.GetEndRankOrScore(participants) >= start)
                    {
                        if (reward.GetEndRankOrScore(participants) < end)
                            end = reward.GetEndRankOrScore(participants);
                    }
                    else if (reward.GetStartRankOrScore(participants) >= start && reward.GetStartRankOrScore(participants) <= end)
                    {
                        end = reward.GetStartRankOrScore(participants) - 1;

                    }

                }

                OrderedRangedReward newOrderedReward = new OrderedRangedReward(start, end);
                // Because tiers are cut at every range boundary, a range that covers the start
                // covers the whole tier; each item is added as a new Reward, so merging leaves the
                // source RangedReward unchanged.
                foreach (RangedReward reward in rewards)
                {
                    if (reward.GetStartRankOrScore(participants) <= start && reward.GetEndRankOrScore(participants) >= start)
                    {
                        newOrderedReward.AddReward(new Reward(reward.Item.ItemType, reward.Item.Quantity, reward.PercentageOfVault));
                    }
                    else if (reward.GetStartRankOrScore(participants) >= start && reward.GetStartRankOrScore(participants) <= end)
                    {
                        newOrderedReward.AddReward(new Reward(reward.Item.ItemType, reward.Item.Quantity, reward.PercentageOfVault));
                    }
                }

                    ordered.Add(newOrderedReward);

                // Jumping to the tier end lets the loop increment start the next tier one rank
                // later, so tiers never overlap.
                i = end;
            }
            orderRewards = ordered.ToArray();
        }

        /// <summary>
        /// Lists match when they have the same count and the same ItemType and Quantity at each
        /// index; order matters and Percentage is not compared.
        /// </summary>
        bool isListTheSame(List<Reward> first, List<Reward> second)
        {
            if (first.Count > second.Count || first.Count < second.Count)
            {
                return false;
            }

            for (int i =0; i < first.Count;++i)
            {
                if (first[i].ItemType != second[i].ItemType)
                    return false;

                if (first[i].Quantity != second[i].Quantity)
                    return false;
            }

            return true;
        }

        bool TestRange(int numberToCheck, int bottom, int top)
        {
            return (numberToCheck >= bottom && numberToCheck <= top);
        }
    }

    public class OrderedRangedReward
    {
        public int MinRange;
        public int MaxRange;
        /// <summary>
        /// Returns a new array on each read, but the Reward objects in it are the held ones.
        /// </summary>
        public Reward[] Items { get { return items.ToArray(); } }

        List<Reward> items = new List<Reward>();

        public OrderedRangedReward(int minRange, int maxRange)
        {
            MinRange = minRange;
            MaxRange = maxRange;
        }

        public void AddReward(Reward newReward)
        {
            bool existing = false;
            foreach (Reward r in items)
            {
                // An entry merges into a held entry of the same item type whose percentage is
                // likewise zero or likewise nonzero, so fixed amounts and vault shares stay apart:
                // 50 and 20 coins at 0% become 70, while 10 coins at 6.25% stay a separate entry.
                if (r.ItemType == newReward.ItemType && ((r.Percentage == 0f && newReward.Percentage == 0f) || (r.Percentage != 0f && newReward.Percentage != 0f)))
                {
                    existing = true;
                    r.Aggregate(newReward);

                }
            }

            if (!existing)
                items.Add(newReward);
        }
    }

    public class Reward
    {
        public float Percentage;
        public string ItemType;
        public int Quantity;

        public Reward(string item, int quantity, float percentage)
        {
            this.ItemType = item;
            this.Quantity = quantity;
            Percentage = percentage;
        }

        public void Aggregate(Reward reward)
        {
            Percentage += reward.Percentage;
            Quantity += reward.Quantity;
        }
    }
}
