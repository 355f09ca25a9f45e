/*
 * Abstract base for the reward rows LevelUpUI spawns after a level-up. Awake caches four services
 * from the global locator for subclasses. LevelUpUI then calls Initialize with the item and
 * quantity, followed by RegisterCommunicationChannel, so the dispatcher is still null inside
 * Initialize.
 */
using UnityEngine;
using Sticky.Utils;
using UnityEngine.UI;
using Sticky.Utils.Services;
using Sticky.Utils.Injection;

namespace Game
{
    public abstract class LevelUpRewardViewV4 : MonoBehaviour, ICommunicant
    {
        [SerializeField]
        protected UIElement topTextElement;

        [SerializeField]
        protected UIElement bottomTextElement;

        [SerializeField]
        protected Image imageIcon;

        /// <summary>
        /// Resolved through the UIElement on each read.
        /// </summary>
        protected UIElementTextSetting topText
        {
            get
            {
                return topTextElement.Get<UIElementTextSetting>(null);
            }
        }

        protected UIElementTextSetting bottomText
        {
            get
            {
                return bottomTextElement.Get<UIElementTextSetting>(null);
            }
        }

        protected EquipmentService equipmentService;
        protected InventoryService inventoryService;
        protected UnlockTitleLibrary unlockTitleLibrary;
        protected LadyLibrary ladyLibrary;
        protected IEventDispatcher communicationChannel;

        /// <summary>
        /// Called once per spawned view with the item's config and the granted quantity.
        /// </summary>
        public abstract void Initialize(ItemConfig itemConfig, int quantity);

        protected virtual void Awake()
        {
            inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();
            equipmentService = GlobalServiceLocator.Instance.Get<EquipmentService>();
            unlockTitleLibrary = GlobalServiceLocator.Instance.Get<UnlockTitleLibrary>();
            ladyLibrary = GlobalServiceLocator.Instance.Get<LadyLibrary>();
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }
    }
}
