/*
 * Shows the jackpot amount from the cluster vault. Awake hides the root, shows it at once if the
 * vault was already read this session, and then requests the contents. While the service reports
 * the contents as read, Update refreshes the grouped amount and the coin icon every frame.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
	public class GachaponJackpotUI : MonoBehaviour
	{
		[SerializeField]
		private GameObject jackpotRoot;

		[SerializeField]
		private UIElement jackpotQuantityElement;

		private UIElementTextSetting jackpotQuantityText { get { return jackpotQuantityElement.Get<UIElementTextSetting>(); } }

		private ClusterVaultService vaultService;
		private ItemLibrary itemLibrary;

		private bool hasBeenDestroyed;

		protected void Awake()
		{
			vaultService = GlobalServiceLocator.Instance.Get<ClusterVaultService>();
			itemLibrary = GlobalServiceLocator.Instance.Get<ItemLibrary>();
			SetupJackpotElement();
		}

		protected void Update()
		{
			UpdateJackpotText();
		}

		protected void OnDestroy()
		{
			hasBeenDestroyed = true;
		}

		private void UpdateJackpotText()
		{
			if (vaultService.HasRetrievedVaultContentsThisSession == true) {
				jackpotRoot.SetActive(true);

				jackpotQuantityText.SetVariable("value", vaultService.AmountInVault.ToString("N0"));
				jackpotQuantityText.SetImageVariable("icon", itemLibrary.GetSprite("coin"), 2, 0.65f);
			}
		}

		private void SetupJackpotElement()
		{
			jackpotRoot.SetActive(false);

			UpdateJackpotText();

			vaultService.RetrieveVaultContents(OnRetrievedVaultContents);
		}

		/// <summary>
		/// The flag set in OnDestroy guards against a reply that arrives after this object is gone.
		/// On failure, or with the vault disabled, the root still appears, with ? in place of the
		/// amount.
		/// </summary>
		private void OnRetrievedVaultContents(bool success, Error error, bool vaultEnabled, int amountInVault, DateTime? lastClaimed)
		{
			if (hasBeenDestroyed == true) {
				return;
			}

			jackpotRoot.SetActive(true);

			if (success == true && vaultEnabled == true) {
				UpdateJackpotText();
			} else {
				jackpotQuantityText.SetVariable("value", "?");
				jackpotQuantityText.SetImageVariable("icon", itemLibrary.GetSprite("coin"), 2, 0.65f);
			}
		}
	}
}
