namespace GoogleMobileAds.Api
{
    // A custom InApp purchase.
    public interface ICustomInAppPurchase
    {
        // The product ID.
        string ProductId { get; }

        // Called once the purchase is resolved (success/failure).
        void RecordResolution(PurchaseResolutionType resolution);
    }

    // Implement this interface to be notified when a InApp purchase occurs.
    public interface ICustomInAppPurchaseProcessor
    {
        // Called when an InApp purchase occurs for the given product id.
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }

    // Represents the resolution of an InApp Purchase.
    public enum PurchaseResolutionType
    {
        // Represents a general failure to resolve an InApp purchase.
        Failure = 0,

        // Represents a successful InApp purchase.
        Success = 1,

        // Represents a cancellation of an InApp purchase by the user.
        Cancelled = 2,

        // Represents a failed InApp purchase due to an invalid product.
        InvalidProduct = 3
    }
}
