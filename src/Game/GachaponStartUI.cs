/*
 * Runs the pay-to-play button of the gachapon. Awake labels the button with a coin icon and the
 * cost, then listens for clicks. If the player can pay, a click pays the entry fee and keeps the
 * button hidden behind a loader popup until the result comes back. Otherwise it opens a coin
 * purchase for the cost.
 */
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
	public class GachaponStartUI : MonoBehaviour, ICommunicant
	{
		[TypeDropdown(typeof(Sticky.Utils.Flow.FlowEvent))]
		[SerializeField]
		protected SerializedType eventOnPayed;

		[SerializeField]
		private UIElement payButtonGachaponElement;
		[SerializeField]
		private string UIElementTextSettingID = string.Empty;

		private UIElementTextSetting gachaponButtonText { get { return payButtonGachaponElement.Get<UIElementTextSetting>(UIElementTextSettingID); } }
		private StickyButton gachaponButton { get { return payButtonGachaponElement.Get<StickyButton>(); } }

		private GachaponLootService gachaponLootService;
		private InGamePurchaseService inGamePurchaseService;
		private GamePopupService gamePopupService;
		private InventoryService inventoryService;

		private IEventDispatcher communicationChannel;

		protected void Awake()
		{
			gachaponLootService = GlobalServiceLocator.Instance.Get<GachaponLootService>();
			inGamePurchaseService = GlobalServiceLocator.Instance.Get<InGamePurchaseService>();
			gamePopupService = GlobalServiceLocator.Instance.Get<GamePopupService>();
			inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();

			var coinData = inventoryService.GetItemData("coin");
			// Without coin item data the label stays as authored. Without a config only the icon
			// is skipped.
			if (coinData != null) {
				if (coinData.Config != null) {
					gachaponButtonText.SetImageVariable("icon", coinData.Config.ItemSprite, 3, 0.75f);
				}

				gachaponButtonText.SetVariable("value", gachaponLootService.Cost.ToString());
			}

			gachaponButton.onClick.AddListener(OnPlayButtonClicked);
		}

		private void OnPlayButtonClicked()
		{
			if (gachaponLootService.CanPay() == true) {
				payButtonGachaponElement.gameObject.SetActive(false);
				gamePopupService.ShowPopup("LoaderPopup", null, true, true);
				gachaponLootService.PayForEntryToken(OnPayForEntryTokenHandler);
			} else {
				inGamePurchaseService.PurchaseCurrency("coin", gachaponLootService.Cost, CurrencyPurchaseContext.GACHAPON_ENTRY_FEE, OnErrorHandled);
			}
		}

		private void OnPayForEntryTokenHandler(bool success)
		{
			gamePopupService.ClosePopup();

			if (success) {
				// On success, the flow event type chosen in the inspector is created from its full
				// name and sent through the registered channel. On failure, the pay button comes
				// back.
				communicationChannel.Invoke(eventOnPayed, eventOnPayed.FullName.Instantiate());
			} else {
				payButtonGachaponElement.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// A resolved purchase repeats the click, so CanPay is checked again. If funds are still
		/// short, the purchase flow opens again.
		/// </summary>
		private void OnErrorHandled(bool resolved)
		{
			if (resolved == true) {
				OnPlayButtonClicked();
			}
		}

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
		{
			this.communicationChannel = communicationChannel;
		}
	}
}
