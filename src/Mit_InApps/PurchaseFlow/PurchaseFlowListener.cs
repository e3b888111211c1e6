/*
 * Receives purchase flow events: the start and the result of an InAppPurchase, a tracking request
 * for it, and the native restore outcome as a success flag.
 */
using Mit_InApps.Utils;

namespace Mit_InApps.PurchaseFlow
{
    public interface PurchaseFlowListener
    {
        void OnPurchaseBegan(InAppPurchase purchase);
        void OnPurchaseResult(InAppPurchase purchase);
        void TrackPurchase(InAppPurchase purchase);
        void OnNativeRestoreResult(bool success);
    }
}
