using System;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// An in-game purchase the player is short of currency for: the store opens and shows the Difference
    /// still missing of the item, and once gains cover it the caller is told the purchase can be paid.
    /// </summary>
    public class InGamePurchaseService : IService
    {
        private readonly InventoryService inventoryService;
        private readonly GlobalEvents globalEvents;
        private int cost;
        private Action<bool> onErrorHandled;

        public InGamePurchaseService()
        {
            inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();
            globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
        }

        /// <summary>
        /// The item short of, or null when no purchase waits.
        /// </summary>
        public string ItemId { get; private set; }

        public int Difference
        {
            get { return ItemId == null ? 0 : cost - inventoryService.GetItemQuantity(ItemId); }
        }

        public ItemConfig PriceConfig
        {
            get { return ItemId == null ? null : GlobalServiceLocator.Instance.Get<ItemLibrary>().GetItemConfigByItemType(ItemId); }
        }

        /// <summary>
        /// Notes the purchase and opens the store in this context; a later call replaces it.
        /// </summary>
        public void PurchaseCurrency(string itemId, int cost, CurrencyPurchaseContext context, Action<bool> onErrorHandled)
        {
            GameInAppPurchaseService.Context = context;
            ItemId = itemId;
            this.cost = cost;
            this.onErrorHandled = onErrorHandled;
            globalEvents.Unsubscribe<ItemGainedEvent>(OnItemGainedEvent);
            globalEvents.Subscribe<ItemGainedEvent>(OnItemGainedEvent);
            GlobalServiceLocator.Instance.Get<GamePopupService>().ShowPopup(Popups.STORE_POPUP);
        }

        private void OnItemGainedEvent(ItemGainedEvent itemGainedEvent)
        {
            if (Difference <= 0)
            {
                globalEvents.Unsubscribe<ItemGainedEvent>(OnItemGainedEvent);
                ItemId = null;
                onErrorHandled(true);
            }
        }
    }
}
