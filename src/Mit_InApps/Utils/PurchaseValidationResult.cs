using Mit_ServicesUtils;

namespace Mit_InApps.Utils
{
    /// <summary>
    /// The validation of a purchase's receipt: which product, whether the receipt was accepted,
    /// and what the validator sent back with it.
    /// </summary>
    public class PurchaseValidationResult
    {
        public string ProductId;
        public bool IsValid;
        public GenericParameters Extra = new GenericParameters();
    }
}
