using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform-side native express ad. The two Create overloads differ only in placement:
    /// AdPosition anchors the view to a preset screen position, while x and y give explicit
    /// coordinates. LoadAd returns nothing, and its result arrives through OnAdLoaded or
    /// OnAdFailedToLoad. Show and Hide act on the view a Create overload made, and
    /// DestroyNativeExpressAdView tears it down. The events match IInterstitialClient's, so one
    /// handler set can serve both.
    /// </summary>
    public interface INativeExpressAdClient
    {
        #region NativeExpressAd callback methods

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

        #region NativeExpressAd APIs

        /// <summary>
        /// Creates a instance of a NativeExpressAd given the AdUnitID and AdSize.
        /// </summary>
        /// <param name="adUnitId">Ad unit ID for the NativeExpressAd.</param>
        /// <param name="adSize">Ad size.</param>
        /// <param name="position">Position on the screen.</param>
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize,
                                       AdPosition position);

        /// <summary>
        /// Creates an instance of a NativeExpressAd given the AdUnitID and ad dimensions.
        /// These ad dimensions will be translated into the ad's position on the screen
        /// and affect when the ad is loaded.
        /// </summary>
        /// <param name="adUnitId">Ad unit ID for the NativeExpresAd.</param>
        /// <param name="adSize">Ad size.</param>
        /// <param name="x">Horizontal position on the screen.</param>
        /// <param name="y">Vertical position on the screen.</param>
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y);

        /// <summary>
        /// Load an AdRequest into the NativeExpressAd.
        /// </summary>
        /// <param name="request">Request.</param>
        void LoadAd(AdRequest request);

        /// <summary>Shows the native express ad on the screen.</summary>
        void ShowNativeExpressAdView();

        /// <summary>Hides the native express ad on the screen.</summary>
        void HideNativeExpressAdView();

        /// <summary>Destroy the NativeExpressAd.</summary>
        void DestroyNativeExpressAdView();
        #endregion
    }
}
