/*
 * Fills the jackpot text once, in Awake, from the current vault. With a vault, the "value"
 * variable gets the item quantity and, if the item library has a config for the item, the "icon"
 * variable gets its sprite. With no vault, the text data is replaced by the noJackpot string. This
 * component does not pick up later vault changes.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
    public class VaultTextUI : MonoBehaviour
    {
        [SerializeField] private UIElement jackpotValueElement;
		[SerializeField] private SerializedString noJackpot; 

        /// <summary>
        /// Looked up from the element on every access rather than cached.
        /// </summary>
        private UIElementTextSetting jackpotValueText
        {
            get { return jackpotValueElement.Get<UIElementTextSetting>(); }
        }

        private RangedRewardCollectionService rangedRewardCollectionService;
        private ItemLibrary itemLibrary;

        protected void Awake()
        {
            rangedRewardCollectionService = GlobalServiceLocator.Instance.Get<RangedRewardCollectionService>();
            itemLibrary = GlobalServiceLocator.Instance.Get<ItemLibrary>();

            Vault currentVault = rangedRewardCollectionService.GetCurrentVault();
            if (currentVault != null)
            {
                ItemConfig itemConfig = itemLibrary.GetItemConfigByItemType(currentVault.Item.ItemID);
                if (itemConfig != null)
                {
                    jackpotValueText.SetImageVariable("icon", itemConfig.ItemSprite);
                }
                
                jackpotValueText.SetVariable("value", currentVault.Item.ItemQuantity.ToString());
            }
            else
            {
                jackpotValueText.SetData(noJackpot);
            }
        }

    }
}
