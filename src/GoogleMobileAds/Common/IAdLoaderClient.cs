using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // This is an internal interface for classes that load an ad.
    internal interface IAdLoaderClient
    {
        // Triggered when a an ad fails to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Fired when the CustomNativeAd is received.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Tells the AdLoader to attempt to load an ad.
        void LoadAd(AdRequest request);
    }
}
