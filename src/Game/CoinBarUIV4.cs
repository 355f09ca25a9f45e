/*
 * Coin bar that shows the current coin quantity and opens the store popup when either its plus
 * button or its backdrop is clicked. The amount is polled every frame, but the text is rewritten
 * only when the value changes.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class CoinBarUIV4 : MonoBehaviour
    {
        [SerializeField]
        private UIElement plusButtonElement;

        [SerializeField]
        private StickyButton backdropButton;

        [SerializeField]
        private UIElement amountTextElement;

        private InventoryService inventoryService;
        private GamePopupService gamePopupService;

        private StickyButton plusButton => plusButtonElement.Get<StickyButton>();

        private UIElementTextSetting amountText => amountTextElement.Get<UIElementTextSetting>();

        /// <summary>
        /// Starts at -1 so that the first UpdateCoinAmount call writes the text, as long as the
        /// quantity is not itself -1.
        /// </summary>
        private int oldCoinAmount = -1;

        protected void Awake()
        {
            inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();
            gamePopupService = GlobalServiceLocator.Instance.Get<GamePopupService>();

            plusButton.onClick.AddListener(OnCoinBarClickedEvent);
            backdropButton.onClick.AddListener(OnCoinBarClickedEvent);

            UpdateCoinAmount();
        }

        protected void Update()
        {
            UpdateCoinAmount();
        }

        private void UpdateCoinAmount()
        {
            int coinAmount = inventoryService.GetItemQuantity("coin");

            // For example, with 120 coins the first frame writes "120", and later frames skip the
            // write until the count changes.
            if (coinAmount != oldCoinAmount)
            {
                oldCoinAmount = coinAmount;
                amountText.SetData(coinAmount.ToString());
            }
        }

        private void OnCoinBarClickedEvent()
        {
            gamePopupService.ShowPopup("StorePopup");
        }
    }
}
