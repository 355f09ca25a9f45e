/*
 * One selectable item in an equipment list. SetView colours it by ownership, enables the toggle
 * only for owned items, marks equipped ones and joins the parent ToggleGroup. A toggle change then
 * equips the item through the equipment service.
 */
using UnityEngine;

using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using UnityEngine.UI;

namespace Game
{
    public class ItemView : MonoBehaviour
    {
        [SerializeField]
        private StickyToggle toggle;            // Does toggling box
        [SerializeField]
        private Image backgroundImage;          // Background of the item
        [SerializeField]
        private Image selectedImage;            // Noticing user what is currently selected
        [SerializeField]
        private Color notOwnedColor;
        [SerializeField]
        private Color ownedColor;

        private ItemConfig itemConfig;          // What item represents
        private InventoryService inventoryService;
        private EquipmentService equipmentService;
     
        /// <summary>
        /// Returns true only when the item is both owned and equipped.
        /// </summary>
        public bool SetView(ItemConfig data)
        {
            bool equipped = false;
            inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();
            equipmentService = GlobalServiceLocator.Instance.Get<EquipmentService>();

            itemConfig = data;
            backgroundImage.sprite = itemConfig.ItemSprite;
            selectedImage.sprite = itemConfig.ItemSprite;

            backgroundImage.color = notOwnedColor;
            // Owned means a quantity of at least 1 in the inventory.
            if (inventoryService.HasItemQuantity(itemConfig.ItemType, 1))
            {
                backgroundImage.color = ownedColor;
                toggle.EnableInteraction();
                toggle.interactable = true;
                if (equipmentService.IsEquipped(itemConfig.ItemType))
                {
                    // isOn is only ever set to true here; a view that is not equipped keeps its
                    // current toggle state.
                    toggle.isOn = true;
                    equipped = true;
                }
            }
            else
            {
                toggle.DisableInteraction();
                toggle.interactable = false;
            }

            toggle.group = GetComponentInParent<ToggleGroup>();
            // The listener is added after isOn is set, so setting up an equipped item does not run
            // OnValueChanged.
            toggle.onValueChanged.AddListener(OnValueChanged);
            return equipped;
        }
        
        /// <summary>
        /// Uses the services stored by SetView, so SetView must run first. status is not read, so
        /// turning the toggle off also calls EquipItem.
        /// </summary>
        public void OnValueChanged(bool status)
        {
            if (inventoryService.HasItemQuantity(itemConfig.ItemType, 1))
            {
                equipmentService.EquipItem(inventoryService.GetItemData(itemConfig.ItemType), true);
            }
        }
    }
}
