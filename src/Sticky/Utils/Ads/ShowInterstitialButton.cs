using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.Ads
{
	/// <summary>
	/// A button that shows the ad of its zone; the reward is granted only when a rewarded ad was
	/// watched to its end. Without an ad, the no-ad popup shows.
	/// </summary>
	public abstract class ShowInterstitialButton : MonoBehaviour
	{
		[SerializeField]
		private Button button;
		[SerializeField]
		private string zoneID = AdZones.COIN_DOUBLER;

		private AdService adService;

		#region MonoBehaviour
		protected virtual void Awake()
		{
			adService = GlobalServiceLocator.Instance.Get<AdService>();
			button.onClick.AddListener(OnButtonClicked);
		}
		#endregion

		protected abstract void GrantReward();

		private void OnButtonClicked()
		{
			button.interactable = false;
			adService.ShowInterstitial(OnInterstitialClosed, zoneID);
		}

		private void OnInterstitialClosed(bool finished, bool wasAdAvailable, bool wasClicked, bool wasRewardedAd, IInterstitialProvider provider)
		{
			button.interactable = true;

			if (!wasAdAvailable)
			{
				GlobalServiceLocator.Instance.Get<ErrorPopupService>().ShowErrorDialog(new NoAdAvailableError());
			}
			else if (finished && wasRewardedAd)
			{
				GrantReward();
			}
		}
	}
}
