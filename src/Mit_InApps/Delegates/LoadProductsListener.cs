using System.Collections.Generic;

namespace Mit_InApps.Delegates
{
    public interface LoadProductsListener
    {
        // Prices by product id (for the products the store knows) and the currency they are in.
        void OnProductsLoaded(Dictionary<string, decimal> prices, string currencyCode);
    }
}
