/*
 * Offers watching an ad after a lost gachapon play. Services come through RegisterLocator and the
 * event channel through RegisterCommunicationChannel. Awake sets the ad icon, hooks the ad button
 * and reports an ad offer to analytics for the GACHAPON zone. Start plays the lost audio half a
 * second later. A click on the ad button first checks whether an interstitial ad is available, and
 * no event is sent before that check returns.
 */
using System;
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Ads;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
	public class GachaponWatchAdUI : MonoBehaviour, ILocatorInteractor, ICommunicant
	{
		private const string AD_ZONE = "GACHAPON";

		[SerializeField]
		[TypeDropdown(typeof(Sticky.Utils.Flow.FlowEvent))]
		private string eventToSendOnAccept;
		[SerializeField]
		private UIElement adsElement;
		[SerializeField]
		private Sprite adSprite;

		[SerializeField]
		private UIElement backButtonElement;
		[SerializeField]
		private UIElement noThanksButtonElement;

		private AdService adService;
		private ErrorPopupService errorPopupService;

		private UIElementTextSetting adsButtonText { get { return adsElement.Get<UIElementTextSetting>(); } }
		private StickyButton adsButton { get { return adsElement.Get<StickyButton>(); } }
		private StickyButton backButton { get { return backButtonElement.Get<StickyButton>(); } }
		private StickyButton noThanksButton { get { return noThanksButtonElement.Get<StickyButton>(); } }

		private IEventDispatcher communicationChannel;

		public void RegisterLocator(Sticky.Utils.Services.IServiceLocator locator)
		{
			adService = locator.Get<AdService>();
			errorPopupService = locator.Get<ErrorPopupService>();
		}

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
		{
			this.communicationChannel = communicationChannel;
		}

		protected void Awake()
		{
			adsButtonText.SetImageVariable("icon", adSprite, 3, 1f);

			adsButton.onClick.AddListener(OnAdsButtonClicked);

			GlobalServiceLocator.Instance.Get<AnalyticsService>().SendAdOfferEvent(AD_ZONE);
		}

		protected IEnumerator Start()
		{
			yield return new WaitForSeconds(0.5f);
			GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke<UIAudioEvent>(new UIAudioEvent("GACHAPON_LOST"));
		}

		private void OnAdsButtonClicked()
		{
			// All three buttons are locked while the check is pending, so the player cannot leave
			// or click again during it. The callback unlocks them whatever the result.
			adsButton.interactable = false;
			backButton.interactable = false;
			noThanksButton.interactable = false;

			adService.CheckIsInterstitialAvailable(OnCheckIsInterstitialAvailable, AD_ZONE);
		}

		private void OnCheckIsInterstitialAvailable(bool available, IInterstitialProvider provider)
		{
			adsButton.interactable = true;
			backButton.interactable = true;
			noThanksButton.interactable = true;

			if (available == true) {
				// The event type is named by the string set in the inspector, and it is looked up
				// by that name and created on each accept. If no ad is available, an error dialog
				// shows instead.
				communicationChannel.Invoke<object>(Reflect.Instantiate(Type.GetType(eventToSendOnAccept)));
			} else {
				errorPopupService.ShowErrorDialog(new NoAdAvailableError(), null, "ANY");
			}
		}
	}
}
