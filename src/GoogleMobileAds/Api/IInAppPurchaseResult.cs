namespace GoogleMobileAds.Api
{
    // Result of a completed InApp purchase.
    public interface IInAppPurchaseResult
    {
        // The product ID.
        string ProductId { get; }

        // Finishes the purchase.
        void FinishPurchase();
    }
}
