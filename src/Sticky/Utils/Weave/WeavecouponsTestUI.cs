/*
 * Tests coupon redemption by sending the code typed into the input field to the coupon service to
 * claim. On success, a reward dialog lists the coupon's reward items. On failure, the error is
 * logged and a dialog is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Services;
using Sticky.Utils.ErrorHandling;

namespace Sticky.Utils.Weave {
	public class WeavecouponsTestUI : MonoBehaviour {
		[SerializeField]
		private LogPane logPane = null;

		[SerializeField]
		private InputField codeInput = null;

		[SerializeField]
		private Button redeemButton = null;
		
		private CouponService couponService;
		private ErrorPopupService errorPopupService;
		private RewardPopupService rewardPopupService;

		protected void Awake() {
			errorPopupService = GlobalServiceLocator.Instance.Get<ErrorPopupService>();
			rewardPopupService = GlobalServiceLocator.Instance.Get<RewardPopupService>();
			couponService = GlobalServiceLocator.Instance.Get<CouponService>();

			redeemButton.onClick.AddListener(OnRedeemButtonClickedEvent);
		}

		private void OnRedeemButtonClickedEvent() {
			// Only empty text is rejected here; any other code goes to the service without further
			// checks.
			if (string.IsNullOrEmpty(codeInput.text)) {
				logPane.Append("Please fill in a valid code value.");
			} else {
				logPane.Append("Claiming...");

				GetCouponCallback handler = delegate (bool success, RequestError error, CouponData coupon) {
					if (success) {
						rewardPopupService.ShowRewardDialog("ITEM_REWARD_POPUP", new ItemGainData("COUPON", false, null, null, null), coupon.Reward.Items);
						logPane.Append("Claiming succeeded, coupon: " + (coupon != null ? coupon.ToString() : "none"));
					} else {
						logPane.Append("Claiming failed, error: " + error);
 
						// A NO_LONGER_AVAILABLE error gets its own already-claimed dialog with no
						// retry. Other errors get the generic dialog, whose resolved callback
						// resubmits whatever code the field holds at that moment.
						if (error.ErrorType == "NO_LONGER_AVAILABLE") {
							errorPopupService.ShowDialog("REWARD_ALREADY_CLAIMED", null);
						} else {
							errorPopupService.ShowErrorDialog(error, delegate(bool errorResolved, global::Sticky.Utils.NodeRuntime.LayerActivator layer)
							{
								if (errorResolved) {
									OnRedeemButtonClickedEvent();
								}					
							});
						}
					}
				};
				
				
				couponService.ClaimCoupon(codeInput.text, handler);
			}
		}
	}
}
