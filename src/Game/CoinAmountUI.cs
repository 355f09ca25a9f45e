/*
 * Displays the player's coin count with a coin icon, rewriting both text variables every frame.
 * Awake runs the same update once, so the text is filled before the first frame.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    public class CoinAmountUI : MonoBehaviour
    {
        [SerializeField]
        private Sprite coinSprite;

        [SerializeField]
        private UIElement coinAmountElement;

        private InventoryService inventoryService;

        private UIElementTextSetting coinAmountText => coinAmountElement.Get<UIElementTextSetting>();

        protected void Awake()
        {
            inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();
            Update();
        }

        protected void Update()
        {
            coinAmountText.SetImageVariable("icon", coinSprite, ImageType.RawSpriteOnLocalRight, 1);
            // "N0" adds group separators and drops decimals, e.g. 12345 becomes "12,345" under an
            // English culture.
            coinAmountText.SetVariable("value", inventoryService.GetItemQuantity("coin").ToString("N0"));
        }
    }
}
