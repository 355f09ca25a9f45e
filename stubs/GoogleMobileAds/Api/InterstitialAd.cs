// Part of the stand-in for Google Mobile Ads: a full-screen ad. It answers as the ad service answers a
// device with no account: a load is never filled, so nothing is ever shown.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            if (OnAdFailedToLoad != null)
            {
                OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = AdFailedToLoadEventArgs.NoFill });
            }
        }

        /// <summary>No ad is loaded, so nothing shows, as with the SDK.</summary>
        public void Show()
        {
        }

        public void Destroy()
        {
        }
    }
}
