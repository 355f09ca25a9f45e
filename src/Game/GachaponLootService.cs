using System;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// The gachapon's loot: a play costs the "gachaponCost" rule's coins and adds the
    /// "gachaponAddedVaultAmount" rule's coins to the cluster vault; two loots are drawn ahead, the
    /// first prize and the other one, each from a pool picked by the pools' weight rules (a rarity,
    /// the consumables or the jackpot), and a claim gives one of them and draws the next. An item
    /// already owned turns into coins by its rarity's duplicate rule. The jackpot is the vault's
    /// content.
    /// </summary>
    public class GachaponLootService : IService
    {
        /// <summary>
        /// The default of the "gachaponCost" rule.
        /// </summary>
        public const int DEFAULT_COST = 100;
        /// <summary>
        /// The default weight of a pool whose rule is absent; the jackpot's is 0.
        /// </summary>
        public const int DEFAULT_POOL_WEIGHT = 1;
        private const string COIN = "coin";
        private const string GAIN_SOURCE = "GACHAPON";

        public delegate void RewardClaimedHandler(int cost, ItemData itemData, bool wonJackpot);
        public event Action GachaponPaidEvent = delegate { };
        public event RewardClaimedHandler RewardClaimedEvent = delegate { };

        private readonly InventoryService inventoryService;
        private readonly ItemLibrary itemLibrary;
        private readonly RuleService ruleService;
        private readonly DuplicateLootService duplicateLootService;

        private ItemConfig firstPrizeLoot;
        private ItemConfig otherLoot;

        public int Cost { get { return ruleService.GetIntRule(WeaveRuleIDs.GACHAPON_COST, DEFAULT_COST).Value; } }
        /// <summary>
        /// The coins the last claimed loot turned into, 0 when it was not a duplicate.
        /// </summary>
        public int LastLootCoinConversionAmount { get; private set; }

        public GachaponLootService(InventoryService inventoryService, ItemLibrary itemLibrary, RuleService ruleService, DuplicateLootService duplicateLootService)
        {
            this.inventoryService = inventoryService;
            this.itemLibrary = itemLibrary;
            this.ruleService = ruleService;
            this.duplicateLootService = duplicateLootService;

            DrawNextLoot();
        }

        public bool CanPay()
        {
            return inventoryService.HasItemQuantity(COIN, Cost);
        }

        /// <summary>
        /// Spends the cost and adds to the vault; the callback hears whether the coins were there.
        /// </summary>
        public void PayForEntryToken(Action<bool> callback)
        {
            bool paid = inventoryService.AttemptRemoveItemQuantity(COIN, Cost, new ItemDrainData(GAIN_SOURCE));
            if (paid)
            {
                GlobalServiceLocator.Instance.Get<ClusterVaultService>().AddValue(ruleService.GetIntRule(WeaveRuleIDs.GACHAPON_ADDED_VAULT_AMOUNT, 0).Value, null);
                GachaponPaidEvent();
            }
            callback(paid);
        }

        public ItemConfig GetNextLootItemConfig(bool firstPrize)
        {
            return firstPrize ? firstPrizeLoot : otherLoot;
        }

        /// <summary>
        /// The loot's quantity, as its item's data gives it.
        /// </summary>
        public int GetNextLootQuantity(bool firstPrize)
        {
            return GetNextLootItemConfig(firstPrize).UnlockedQuantity;
        }

        public void ClaimLoot(bool firstPrize)
        {
            ItemConfig loot = GetNextLootItemConfig(firstPrize);
            string itemType = loot.ItemType;
            int quantity = GetNextLootQuantity(firstPrize);

            LastLootCoinConversionAmount = 0;
            if (inventoryService.IsDuplicateItem(itemType))
            {
                LastLootCoinConversionAmount = duplicateLootService.GetBoostPackValueForRarity(loot);
                itemType = COIN;
                quantity = LastLootCoinConversionAmount;
            }
            inventoryService.AttemptAddItemQuantity(itemType, quantity, new ItemGainData(GAIN_SOURCE, LastLootCoinConversionAmount > 0));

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
            firstPrizeLoot = DrawLoot();
            otherLoot = DrawLoot();
        }

        /// <summary>
        /// Picks a pool by the weight rules, among the pools that hold an item, then an item of it.
        /// </summary>
        private ItemConfig DrawLoot()
        {
            var pools = new List<KeyValuePair<int, ItemConfig[]>>
            {
                Pool(WeaveRuleIDs.ITEM_POOL_WEIGHT_COMMMON, RarityItems(RarityType.COMMON)),
                Pool(WeaveRuleIDs.ITEM_POOL_WEIGHT_UNCOMMMON, RarityItems(RarityType.UNCOMMON)),
                Pool(WeaveRuleIDs.ITEM_POOL_WEIGHT_RARE, RarityItems(RarityType.RARE)),
                Pool(WeaveRuleIDs.ITEM_POOL_WEIGHT_EPIC, RarityItems(RarityType.EPIC)),
                Pool(WeaveRuleIDs.ITEM_POOL_WEIGHT_CONSUMABLE, itemLibrary.GetConfigsForCategory(CategoryType.BOOST_PACK).ToArray()),
                Pool(WeaveRuleIDs.JACKPOT_POOL_WEIGHT, itemLibrary.Items.Where(x => x.ItemType == ItemType.JACKPOT).ToArray(), 0)
            };
            pools.RemoveAll(pool => pool.Key <= 0 || pool.Value.Length == 0);
            int pick = UnityEngine.Random.Range(0, pools.Sum(pool => pool.Key));
            foreach (KeyValuePair<int, ItemConfig[]> pool in pools)
            {
                pick -= pool.Key;
                if (pick < 0)
                {
                    return pool.Value.Random();
                }
            }
            return itemLibrary.GetRandomItem();
        }

        private KeyValuePair<int, ItemConfig[]> Pool(string weightRule, ItemConfig[] items, int defaultWeight = DEFAULT_POOL_WEIGHT)
        {
            return new KeyValuePair<int, ItemConfig[]>(ruleService.GetIntRule(weightRule, defaultWeight).Value, items);
        }

        /// <summary>
        /// The gear (characters and trails) of a rarity.
        /// </summary>
        private ItemConfig[] RarityItems(RarityType rarityType)
        {
            return itemLibrary.GetConfigsForCategory(CategoryType.CHARACTER, CategoryType.TRAIL).Where(x => x.RarityType == rarityType && !x.IsRarityType).ToArray();
        }
    }
}
