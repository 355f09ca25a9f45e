using System;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// The gachapon's loot: a play costs coins; two loots are drawn ahead from the item library,
    /// the first prize and the other one, and a claim gives one of them and draws the next. An
    /// item already owned turns into coins. The jackpot is the cluster vault's content.
    /// </summary>
    public class GachaponLootService : IService
    {
        /// <summary>
        /// The default of the "gachaponCost" rule.
        /// </summary>
        public const int DEFAULT_COST = 100;
        /// <summary>
        /// Coins given instead of an item the player owns already.
        /// </summary>
        public const int DUPLICATE_COIN_AMOUNT = 25;
        private const string COIN = "coin";
        private const string GAIN_SOURCE = "GACHAPON";

        public delegate void RewardClaimedHandler(int cost, ItemData itemData, bool wonJackpot);
        public event Action GachaponPaidEvent = delegate { };
        public event RewardClaimedHandler RewardClaimedEvent = delegate { };

        private readonly InventoryService inventoryService;
        private readonly ItemLibrary itemLibrary;

        private ItemConfig firstPrizeLoot;
        private ItemConfig otherLoot;

        public int Cost { get { return DEFAULT_COST; } }
        /// <summary>
        /// The coins the last claimed loot turned into, 0 when it was not a duplicate.
        /// </summary>
        public int LastLootCoinConversionAmount { get; private set; }

        public GachaponLootService(InventoryService inventoryService, ItemLibrary itemLibrary)
        {
            this.inventoryService = inventoryService;
            this.itemLibrary = itemLibrary;

            DrawNextLoot();
        }

        public bool CanPay()
        {
            return inventoryService.HasItemQuantity(COIN, Cost);
        }

        /// <summary>
        /// Spends the cost; the callback hears whether the coins were there.
        /// </summary>
        public void PayForEntryToken(Action<bool> callback)
        {
            bool paid = inventoryService.AttemptRemoveItemQuantity(COIN, Cost, new ItemDrainData(GAIN_SOURCE));
            if (paid)
            {
                GachaponPaidEvent();
            }
            callback(paid);
        }

        public ItemConfig GetNextLootItemConfig(bool firstPrize)
        {
            return firstPrize ? firstPrizeLoot : otherLoot;
        }

        public int GetNextLootQuantity(bool firstPrize)
        {
            return 1;
        }

        public void ClaimLoot(bool firstPrize)
        {
            ItemConfig loot = GetNextLootItemConfig(firstPrize);
            string itemType = loot.ItemType;

            LastLootCoinConversionAmount = 0;
            if (inventoryService.IsDuplicateItem(itemType))
            {
                LastLootCoinConversionAmount = DUPLICATE_COIN_AMOUNT;
                itemType = COIN;
            }
            inventoryService.AttemptAddItemQuantity(itemType, LastLootCoinConversionAmount > 0 ? LastLootCoinConversionAmount : GetNextLootQuantity(firstPrize), new ItemGainData(GAIN_SOURCE, LastLootCoinConversionAmount > 0));

            RewardClaimedEvent(Cost, inventoryService.GetItemData(itemType), false);
            DrawNextLoot();
        }

        /// <summary>
        /// Claims the vault; the coins won go to the inventory once the server answers.
        /// </summary>
        public void ClaimJackpot()
        {
            GlobalServiceLocator.Instance.Get<ClusterVaultService>().ClaimVault(delegate (bool success, RequestError error, bool vaultEnabled, int amountInVault, int amountWon, DateTime? lastClaimed) {
                if (success && amountWon > 0)
                {
                    inventoryService.AttemptAddItemQuantity(COIN, amountWon, new ItemGainData(GAIN_SOURCE));
                    RewardClaimedEvent(Cost, inventoryService.GetItemData(COIN), true);
                }
            });
            DrawNextLoot();
        }

        private void DrawNextLoot()
        {
            firstPrizeLoot = itemLibrary.GetRandomItem();
            otherLoot = itemLibrary.GetRandomItem();
        }
    }
}
