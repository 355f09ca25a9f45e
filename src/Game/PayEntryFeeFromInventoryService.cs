using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Weave;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;

namespace Game
{
    /// <summary>
    /// Takes a tournament leaderboard's entry fee from the inventory once the server has it paid
    /// (EntryFeePaidEvent; a fee found already paid is not taken again).
    /// </summary>
    public class PayEntryFeeFromInventoryService : IService
    {
        private InventoryService inventoryService;

        public PayEntryFeeFromInventoryService()
        {
            inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Subscribe<EntryFeePaidEvent>(OnEntryFeePaidEvent);
        }

        /// <summary>
        /// Whether the inventory holds the leaderboard's entry fee.
        /// </summary>
        public bool CanPay(TimedLeaderboardConfigData leaderboard)
        {
            return !leaderboard.HasEntryFee || inventoryService.HasItemQuantity(leaderboard.EntryFeeItem, leaderboard.EntryFeeQuantity);
        }

        private void OnEntryFeePaidEvent(EntryFeePaidEvent evt)
        {
            if (!evt.WasAlreadyPaid)
            {
                inventoryService.AttemptRemoveItemQuantity(evt.ItemType, evt.Quantity, new ItemDrainData("TOURNAMENT_ENTRY_FEE", evt.LeaderboardID));
            }
        }
    }
}
