/*
 * Shows the player's coin count with the coin icon and refreshes it every frame. Awake calls
 * Update once so the label is filled before the first frame.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
	public class GachaponTicektAmountUI : MonoBehaviour
	{
		[SerializeField]
		private UIElement gachaponTicketAmountElement;

		private UIElementTextSetting gachaponTicketText { get { return gachaponTicketAmountElement.Get<UIElementTextSetting>(); } }

		private InventoryService inventoryService;

		protected void Awake()
		{
			inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();

			Update();
		}

		protected void Update()
		{
			var coinData = inventoryService.GetItemData("coin");
			if (coinData != null) {
				if (coinData.Config != null) {
					gachaponTicketText.SetImageVariable("icon", coinData.Config.ItemSprite, 3, 0.75f);
				}

				// N0 groups thousands, so 12345 becomes 12,345 in an English culture.
				gachaponTicketText.SetVariable("value", coinData.Quantity.ToString("N0"));
			}
		}
	}
}
