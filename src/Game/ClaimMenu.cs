/*
 * Runs the coupon redemption screen. Update keeps the claim button enabled only while the code
 * field has text and toggles a placeholder to match; a click sends the code to the coupon service.
 * On success the callback clears the field and opens a reward dialog. An already-claimed or
 * unknown code shows an inline status message, and any other error shows an error popup whose
 * resolution retries the claim.
 */
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ClaimMenu : MonoBehaviour
    {
        [SerializeField]
        private GameObject ClaimRoot;

        [SerializeField]
        private GameObject placeHolderRoot;

        [SerializeField]
        private InputField inputFieldCode;

        [SerializeField]
        private UIElement claimElement;

        [SerializeField]
        private UIElement statusElement;

        [SerializeField]
        private SerializedString inputCodeText;

        [SerializeField]
        private SerializedString noGiftFoundText;

        [SerializeField]
        private SerializedString alreadyClaimedText;

        private StickyButton claimButton => claimElement.Get<StickyButton>();
        private UIElementTextSetting statusText => statusElement.Get<UIElementTextSetting>();

        private CouponService couponService;
        private ErrorPopupService errorPopupService;
        private RewardPopupService rewardPopupService;

        protected void Awake()
        {
            claimButton.EnableInteraction();
            claimButton.DisableInteraction();

            errorPopupService = GlobalServiceLocator.Instance.Get<ErrorPopupService>();
            rewardPopupService = GlobalServiceLocator.Instance.Get<RewardPopupService>();
            couponService = GlobalServiceLocator.Instance.Get<CouponService>();
            // The status line stays hidden until a failed claim shows it, and each new click hides
            // it again at the start of OnRedeemButtonClickedEvent.
            statusElement.gameObject.SetActive(false);

            claimButton.onClick.AddListener(OnRedeemButtonClickedEvent);
        }

        protected void Update()
        {
            // Runs every frame, so the button state follows the field without change events; an
            // empty field disables claiming.
            if (string.IsNullOrEmpty(inputFieldCode.text))
            {
                placeHolderRoot.SetActive(true);
                claimButton.DisableInteraction();
            }
            else
            {
                placeHolderRoot.SetActive(false);
                claimButton.EnableInteraction();
            }
        }

        private void OnRedeemButtonClickedEvent()
        {
            statusElement.gameObject.SetActive(false);
            GetCouponCallback callbackFunc = delegate (bool success, RequestError error, CouponData coupon)
            {
                if (success)
                {
                    // The field is cleared only on success, so a mistyped code stays editable
                    // after a status message.
                    inputFieldCode.text = string.Empty;
                    rewardPopupService.ShowRewardDialog(() => { }, new ItemGainData("COUPON"), coupon.Reward.Items);
                }
                else if (error.ErrorType == "NO_LONGER_AVAILABLE")
                {
                    statusElement.gameObject.SetActive(true);
                    statusText.SetData(alreadyClaimedText);
                }
                else if (error.ErrorType == "NOT_FOUND")
                {
                    statusElement.gameObject.SetActive(true);
                    statusText.SetData(noGiftFoundText);
                }
                else
                {
                    errorPopupService.ShowErrorDialog(error, (errorResolved, activator) =>
                    {
                        if (errorResolved)
                        {
                            // A resolved error resubmits with the field's current text, which is
                            // still the same code because failures never clear it.
                            OnRedeemButtonClickedEvent();
                        }
                    }, "ANY");
                }
            };

            couponService.ClaimCoupon(inputFieldCode.text, callbackFunc);
        }
    }
}
