namespace Mit_InApps.Utils
{
    /// <summary>
    /// One purchase through the store: the product, the store's transaction and receipt, and how it ended.
    /// </summary>
    public class InAppPurchase
    {
        public enum PurchaseState
        {
            Purchased,
            Failed,
            Cancelled
        }

        public string ProductId;
        public string TransactionId;
        public string Receipt;
        public string Payload;
        public PurchaseState State;
    }
}
