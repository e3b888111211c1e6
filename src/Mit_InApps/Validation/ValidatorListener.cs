/*
 * Receives the PurchaseValidationResult that a validator reports for a purchase.
 */
using Mit_InApps.Utils;

namespace Mit_InApps.Validation
{
    public interface ValidatorListener
    {
        void Listener_OnValidationResult(PurchaseValidationResult result);
    }
}
