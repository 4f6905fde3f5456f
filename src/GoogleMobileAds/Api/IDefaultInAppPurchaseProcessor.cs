using UnityEngine;

namespace GoogleMobileAds.Api
{
    // Interface for a default purchase processor.
    public interface IDefaultInAppPurchaseProcessor
    {
        // Called when a purchase has completed.
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        // Called before starting a purchase and determines if it is valid.
        bool IsValidPurchase(string sku);

        // Base-64 encoded RSA public key. This is used to verify purchases on Android.
        string AndroidPublicKey { get; }
    }
}
