using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    #region Banner API

    /// This is an internal interface for classes that wrap a Google Mobile Ads banner view.
    internal interface IBannerClient
    {
        /// Triggered when an ad is received.
        event EventHandler<EventArgs> OnAdLoaded;

        // Triggered when a Banner Ad fails to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Triggered when a Banner Ad opens an overlay that covers the screen.
        event EventHandler<EventArgs> OnAdOpening;

        // Triggered when an Ad is closed after opening an overlay.
        event EventHandler<EventArgs> OnAdClosed;

        // Triggered before an ad stops when the user is about to return to the
        // application (after clicking on the ad, for instance).
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates a `BannerAdClient` with the parameters of the banner_ad.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Loads the `AdRequest` for the banner ad.
        void LoadAd(AdRequest request);

        // Display the BannerView.
        void ShowBannerView();

        // Hide the BannerView.
        void HideBannerView();

        // Destroys the BannerView.
        void DestroyBannerView();
    }

    #endregion

    /// This is an internal interface for classes that wraps a Google Mobile Ads native custom.
    internal interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Identifier of the template the loaded custom native ad uses.
        /// </summary>
        string GetTemplateId();

        /// <summary>
        /// Raw bytes of the image asset stored under the given key.
        /// </summary>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Asset names present in this ad; these are the keys for GetText and GetImageByteArray.
        /// </summary>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Text of the asset stored under the given key.
        /// </summary>
        string GetText(string key);

        /// <summary>
        /// Reports a click on the named asset to the ad.
        /// </summary>
        void PerformClick(string assetName);

        /// <summary>
        /// Reports that the ad has been shown to the user.
        /// </summary>
        void RecordImpression();
    }


    #region NativeExpress API

    /// This is an internal interface for classes that wrap a Google Mobile Ads native
    /// express ad view.
    internal interface INativeExpressAdClient
    {
        /// Triggered when an ad is received.
        event EventHandler<EventArgs> OnAdLoaded;

        // Triggered when a Native Express Ad fails to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Triggered when a Native Express Ad opens an overlay that covers the
        // screen.
        event EventHandler<EventArgs> OnAdOpening;

        // Triggered when an Ad is closed after opening an overlay.
        event EventHandler<EventArgs> OnAdClosed;

        // Triggered before an ad stops when the user is about to return to the
        // application (after clicking on the ad, for instance). For example, you can
        // pause game here.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates a `NativeExpressAdClient` with the parameters of the ad.
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize,
                                       AdPosition position);

        // Loads the AdRequest for the ad.
        void LoadAd(AdRequest request);

        // Displays the NativeExpressAdView.
        void ShowNativeExpressAdView();

        // Hides the _NativeExpressAdView.
        void HideNativeExpressAdView();

        // Destroys the NativeExpressAdView.
        void DestroyNativeExpressAdView();
    }

    #endregion
}
