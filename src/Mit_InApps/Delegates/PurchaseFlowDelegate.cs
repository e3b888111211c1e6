using Mit_InApps.Utils;

namespace Mit_InApps.Delegates
{
    public interface PurchaseFlowDelegate
    {
        void OnPurchaseFinished(InAppPurchase purchase);
    }
}
