using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform-side interstitial. CreateInterstitialAd sets the ad unit before LoadAd. LoadAd
    /// returns nothing, so its outcome arrives only through OnAdLoaded or OnAdFailedToLoad. Only
    /// the failure event carries details, in AdFailedToLoadEventArgs. Check IsLoaded before
    /// ShowInterstitial.
    /// </summary>
    public interface IInterstitialClient
    {
        #region Interstitial callback methods

        // Called when an ad request has successfully loaded.
        event EventHandler<EventArgs> OnAdLoaded;

        // Called when an ad request failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Called when an ad is shown.
        event EventHandler<EventArgs> OnAdOpening;

        // Called when the ad is closed.
        event EventHandler<EventArgs> OnAdClosed;

        // Called when the ad click caused the user to leave the application.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        #endregion

        #region Inteterstitial APIs

        /// <summary>
        /// Instantiates an Interstitial ad using the adUnitID.
        /// </summary>
        /// <param name="adUnitId">Ad unit ID for interstitial.</param>
        void CreateInterstitialAd(string adUnitId);

        /// <summary>
        /// Loads a new interstitial ad.
        /// </summary>
        /// <param name="request">Request.</param>
        void LoadAd(AdRequest request);

        /// <summary>
        ///  Checks if the ad has loaded.
        /// </summary>
        /// <returns><c>true</c>, if loaded was ised, <c>false</c> otherwise.</returns>
        bool IsLoaded();

        /// <summary>
        /// Shows when the interstitial loads.
        /// </summary>
        void ShowInterstitial();

        /// <summary>
        /// Destroy the interstitial Ad.
        /// </summary>
        void DestroyInterstitial();

        #endregion
    }
}
