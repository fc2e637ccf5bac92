using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// This is the client interface for custom native ads.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Gets the template ID.
        /// </summary>
        /// <returns>The template ID.</returns>
       string GetTemplateId();

        /// <summary>
        /// Gets the image as byte array that matched with the given asset name.
        /// </summary>
        /// <returns>The image byte array.</returns>
        /// <param name="key">Key.</param>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Gets the available asset names.
        /// </summary>
        /// <returns>The available asset names.</returns>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Gets the text that matched with the given asset name.
        /// </summary>
        /// <returns>The text.</returns>
        /// <param name="key">Key.</param>
        string GetText(string key);

        /// <summary>
        /// Performs the click of the asset that matched with the given asset name.
        /// </summary>
        /// <param name="assetName">Asset name.</param>
        void PerformClick(string assetName);

        /// <summary>
        /// Records the impression of the custom native template ad.
        /// </summary>
        void RecordImpression();
    }
}
