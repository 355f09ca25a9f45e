/*
 * Tests the cluster vault. Buttons fetch the vault contents, add an integer amount and claim the
 * vault, each logging before and after the asynchronous service call. Update rebuilds a status
 * text from the vault service every frame and disables the retrieve button while a fetch runs. A
 * failure opens an error dialog unless it is an add rejected as INVALID_INPUT. The dialog's
 * resolved callback re-runs the same button handler, so a retry rereads the current inputs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Services;
using Sticky.Utils.ErrorHandling;

namespace Sticky.Utils.Weave {
	public class WeaveVaultTestUI : MonoBehaviour {
		[SerializeField]
		private LogPane logPane = null;

		[SerializeField]
		private Text vaultContentsText = null;

		[SerializeField]
		private Button retrieveButton = null;

		[SerializeField]
		private Button claimButton = null;

		[SerializeField]
		private InputField addInput = null;

		[SerializeField]
		private Button addButton = null;
		
		private ClusterVaultService vaultService;
		private ErrorPopupService errorPopupService;

		protected void Awake() {
			errorPopupService = GlobalServiceLocator.Instance.Get<ErrorPopupService>();
			vaultService = GlobalServiceLocator.Instance.Get<ClusterVaultService>();

			retrieveButton.onClick.AddListener(OnRetrieveButtonClickedEvent);
			addButton.onClick.AddListener(OnAddButtonClickedEvent);
			claimButton.onClick.AddListener(OnClaimButtonClickedEvent);
		}

		protected void Update() {
			retrieveButton.interactable = !vaultService.IsRetrievingVaultContents;
			// The enabled line shows "true" when the vault is enabled. Otherwise it shows "false"
			// once contents were fetched this session, or "unknown" before any fetch. Last claimed
			// shows the date when present. Without a date it shows "never" if the vault is
			// enabled, "n/a" if fetched and disabled, and "unknown" before any fetch.
			vaultContentsText.text = "Vault enabled: " + (vaultService.VaultEnabled ? "true" : (vaultService.HasRetrievedVaultContentsThisSession ? "false" : "unknown")) + 
				Environment.NewLine + "Contents: " + vaultService.AmountInVault + Environment.NewLine + "Last claimed: " + (vaultService.LastClaimed.HasValue ? vaultService.LastClaimed.ToString() : (vaultService.VaultEnabled ? "never" : (vaultService.HasRetrievedVaultContentsThisSession ? "n/a" : "unknown")));
		}

		private void OnAddButtonClickedEvent() {
			int amount = 0;

			// Non-numeric input is only logged, and nothing is sent to the service.
			if (int.TryParse(addInput.text, out amount)) {
				ClusterVaultService.AddToVaultHandler handler = delegate (bool success, RequestError error, bool vaultEnabled, int amountInVault, DateTime? lastClaimed) {
					logPane.Append("Adding " + amount + " success: " + success + ", error: " + error);
					// INVALID_INPUT failures are logged without a dialog or retry. Every other
					// failure offers a retry.
					if (!success && error.ErrorType != "INVALID_INPUT") {
						errorPopupService.ShowErrorDialog(error, delegate(bool errorResolved, global::Sticky.Utils.NodeRuntime.LayerActivator layer)
						{
							if (errorResolved) {
								OnAddButtonClickedEvent();
							}					
						});
					}
				};
				
				logPane.Append("Adding " + amount + "...");
				
				vaultService.AddValue(amount, handler);
			} else {
				logPane.Append("Please fill in a valid value.");
			}
		}

		private void OnRetrieveButtonClickedEvent() {
			logPane.Append("Retrieving...");
			vaultService.RetrieveVaultContents(OnVaultContentsRetrieved);
		}

		/// <summary>
		/// Only success and error are used here. The status text comes from the service's own state
		/// in Update.
		/// </summary>
		private void OnVaultContentsRetrieved(bool success, Error error, bool vaultEnabled, int amountInVault, DateTime? lastClaimed) {
			logPane.Append("Retrieve success: " + success + ", error: " + error);
			
			if (!success) {
				errorPopupService.ShowErrorDialog(error, delegate(bool errorResolved, global::Sticky.Utils.NodeRuntime.LayerActivator layer)
				{
					if (errorResolved) {
						OnRetrieveButtonClickedEvent();
					}					
				});
			}
		}

		private void OnClaimButtonClickedEvent() {
			ClusterVaultService.ClaimVaultHandler handler = delegate (bool success, RequestError error, bool vaultEnabled, int amountInVault, int amountWon, DateTime? lastClaimed) {
				logPane.Append("Claiming vault success: " + success + ", error: " + error);
				
				if (!success) {
					errorPopupService.ShowErrorDialog(error, delegate(bool errorResolved, global::Sticky.Utils.NodeRuntime.LayerActivator layer)
					{
						if (errorResolved) {
							OnClaimButtonClickedEvent();
						}					
					});
				}
			};
			
			logPane.Append("Claiming vault...");
			
			vaultService.ClaimVault(handler);
		}
	}
}
