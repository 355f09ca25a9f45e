using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform-side view of one custom native ad. Text and image assets are fetched by key, and
    /// the names from GetAvailableAssetNames are the asset names PerformClick expects. PerformClick
    /// and RecordImpression report user activity back to the ad; they return nothing.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Returns the template ID of the custom native ad.
        /// </summary>
        /// <returns>The template ID.</returns>
        string GetTemplateId();

        /// <summary>
        /// Returns a resource for the given URI as a byte array.
        /// </summary>
        /// <returns>The resource as a byte array.</returns>
        /// <param name="key">The key for an image resource.</param>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Returns the available asset names of all assets.
        /// </summary>
        /// <returns>The available asset names.</returns>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Returns the string resource for the asset with the given assetName.
        /// </summary>
        /// <param name="key">The key for a text resource.</param>
        /// <returns>The string.</returns>
        string GetText(string key);

        /// <summary>
        /// Notify the UnifiedNativeAd that the user has clicked on this asset.
        /// </summary>
        /// <param name="assetName">The name of the asset that was clicked.</param>
        void PerformClick(string assetName);

        /// <summary>
        /// Notify the UnifiedNativeAd that an impression has occurred for this object.
        /// </summary>
        void RecordImpression();
    }
}
