/*
 * Fills a reward row for characters and trails, and through its button equips the item and sends a
 * GoToCustomizationScreenEvent on the communication channel.
 */
using UnityEngine;
using Sticky.Utils;

namespace Game
{
    public class WearableLevelUpRewardViewV4 : LevelUpRewardViewV4
    {
        [SerializeField]
        private UIElement wearableButtonElement;

        private StickyButton wearableButton
        {
            get
            {
                return wearableButtonElement.Get<StickyButton>(null);
            }
        }

        /// <summary>
        /// Kept from Initialize for the click handler.
        /// </summary>
        private ItemConfig itemConfig;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Initialize(ItemConfig itemConfig, int quantity)
        {
            this.itemConfig = itemConfig;

            imageIcon.sprite = itemConfig.ItemSprite;

            SetCorrectTopText(itemConfig.Category);
            bottomText.SetData(itemConfig.Name);

            // Adds a listener on each Initialize call.
            wearableButton.onClick.AddListener(OnWearableButtonClicked);
        }

        private void SetCorrectTopText(CategoryType type)
        {
            SerializedString unlockTitle = unlockTitleLibrary.GetUnlockTitleBasedOnCategoryType(type);

            topText.SetData(unlockTitle);
        }

        private void OnWearableButtonClicked()
        {
            // The inventory is read at click time; the item is equipped and the event sent only if
            // the player still holds at least one, and the dispatcher must have been registered by
            // then.
            var inventoryItem = inventoryService.GetItemData(itemConfig.ItemType);

            if(inventoryItem.Quantity > 0)
            {
                equipmentService.EquipItem(inventoryItem, true);
                communicationChannel.Invoke(new GoToCustomizationScreenEvent());
            }
        }
    }
}
