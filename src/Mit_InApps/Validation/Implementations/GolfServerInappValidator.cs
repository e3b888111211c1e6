using Mit_InApps.Utils;
using Mit_ServicesUtils;
using UnityEngine;

namespace Mit_InApps.Validation.Implementations
{
    /// <summary>
    /// Validates store receipts with the game server (validate_transaction); the server grants the
    /// product and its answer goes back to the listener with the product updates.
    /// </summary>
    public class GolfServerInappValidator : MonoBehaviour, ValidatorImplementation
    {
        private ValidatorListener listener;

        public void SetValidatorListener(ValidatorListener validatorListener)
        {
            listener = validatorListener;
        }

        public void ValidatePurchase(string productId, GenericParameters parameters)
        {
            golf.validate_transaction message = new golf.validate_transaction();
            message.product_id = productId;
            message.transaction_id = parameters.GetString("transaction_id");
            message.receipt = parameters.GetString("receipt");
            message.deal_id = parameters.GetString("deal_id");
            OnValidateTransaction.Request(message);
        }

        public void OnGolfServerInappValidationResult(golf.validate_transaction_result result)
        {
            PurchaseValidationResult validation = new PurchaseValidationResult();
            validation.ProductId = result.product_id;
            validation.IsValid = result.result == golf.validate_transaction_result.result_enum.VALID;
            validation.Extra["transaction_id"] = result.transaction_id;
            validation.Extra["deal_id"] = result.deal_id;
            validation.Extra["product_updates"] = result.product_updates;
            if (listener != null)
            {
                listener.Listener_OnValidationResult(validation);
            }
        }
    }
}
