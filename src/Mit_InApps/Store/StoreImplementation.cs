/*
 * Abstraction over a store back end. Setters take the settings, product-loading and purchase-flow
 * delegates that receive its results, and the remaining methods initialize the store, load
 * products, and purchase, consume or restore them. A factory creates an implementation from a
 * Unity GameObject.
 */
using Mit_InApps.Delegates;
using Mit_InApps.PurchaseFlow;
using System.Collections.Generic;
using UnityEngine;

namespace Mit_InApps.Store
{
    public interface StoreImplementation
    {
        void SetStoreSettingsDelegate(StoreSettingsDelegate inAppManager);
        void SetProductsLoadingListener(LoadProductsListener inAppManager);
        void SetPurchaseFlowDelegate(PurchaseFlowDelegate purchaseFlowDelegate);

        void Init();
        /// <summary>
        /// Product ids share one header string, and permanent product ids are passed in their own
        /// list.
        /// </summary>
        void LoadProducts(string productIdHeader, List<string> productIds, List<string> permanentProductIds);
        void PurchaseProduct(string productIdHeader, string productId, string payload);
        /// <summary>
        /// Takes the full product id, unlike PurchaseProduct, which takes the header and the id
        /// separately.
        /// </summary>
        void ConsumeProduct(string fullProductId);
        void RequestRestoreAllPurchases();
    }

    public interface StoreImplementationFactory
    {
        StoreImplementation CreateImplementation(GameObject gameObject);
    }
}
