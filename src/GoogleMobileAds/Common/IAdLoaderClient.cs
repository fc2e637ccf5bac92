using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    // This is the ad loader client interface.
    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Returns nothing; outcomes are reported through the two events above.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
