/*
 * Validates a purchase from a product id and generic parameters, and reports to the
 * ValidatorListener given through SetValidatorListener.
 */
using Mit_ServicesUtils;

namespace Mit_InApps.Validation
{
    public interface ValidatorImplementation
    {
        void SetValidatorListener(ValidatorListener listener);
        void ValidatePurchase(string productId, GenericParameters parameters);
    }
}
