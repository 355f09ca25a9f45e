namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Takes the app identifier, not an ad unit ID like the other clients.
    /// </summary>
    public interface IMobileAdsClient
    {

        /// <summary>
        /// Initializes the Google Mobile Ad/
        /// </summary>
        /// <param name="appId">App identifier.</param>
        void Initialize(string appId);
    }
}
