namespace GoogleMobileAds.Api
{
    /// Type of native ad to create.
    public enum NativeAdType
    {
        // Custom native ad.
        CustomTemplate,
    }
}
