/*
 * Claim dialog for a purchase: shows the product sprite and the bought coin quantity with a coin
 * icon, read from the pending purchase config, and clears that pending data when the dialog is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Services;
using Sticky.Utils.Injection;
using Sticky.Utils;

namespace Game
{
	public class GameClaimPurchaseDialog : GameClaimDialog
	{
		ItemLibrary itemLibrary;
		PurchasesPopupDataService purchasesPopupDataService;

		#region GameClaimDialog implementation
		protected override void SetItems ()
		{
			itemLibrary = GlobalServiceLocator.Instance.Get<ItemLibrary>();
			purchasesPopupDataService = GlobalServiceLocator.Instance.Get<PurchasesPopupDataService>();
			
			var purchaseConfig = purchasesPopupDataService.GetPurchaseConfig();
			itemImage.sprite = purchaseConfig.ProductSprite;

			amountText.SetImageVariable("icon", itemLibrary.GetSprite("coin"), 3, 1f);
			// The N0 format adds group separators and no decimals, for example 12500 becomes
			// "12,500" in an en-US culture.
			amountText.SetVariable("value", purchaseConfig.Quantity.ToString("N0"));
		}
		
		#endregion

		#region MonoBehaviour
		protected void OnDestroy()
		{
			// purchasesPopupDataService is assigned in SetItems, which the base class calls from
			// Awake.
			purchasesPopupDataService.Clear();
		}
		#endregion

	}
}
