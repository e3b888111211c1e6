// Stands in for the app store's billing SDK (product prices, purchases, consumption). No store is
// reached: every product asked for is known at Price (GOLF_STORE_PRICE, default 0.99) in Currency,
// and a purchase answers unpaid (PurchaseState.Failed, payment declined) unless Paid is set true,
// which only a test does. A paid purchase gets a transaction id and the receipt "paid:<product>:<transaction>".
// As a store's purchase dialog does, the answer comes on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Mit_InApps.Delegates;
using Mit_InApps.Store;
using Mit_InApps.Utils;
using UnityEngine;

public class StoreStandInImplementation : StoreImplementation
{
    public static bool Paid = false;
    public static decimal Price = decimal.Parse(Environment.GetEnvironmentVariable("GOLF_STORE_PRICE") ?? "0.99", CultureInfo.InvariantCulture);
    public static string Currency = "USD";
    public static readonly List<string> Consumed = new List<string>();

    private StoreSettingsDelegate settings;
    private LoadProductsListener productsListener;
    private PurchaseFlowDelegate purchaseFlow;

    public void SetStoreSettingsDelegate(StoreSettingsDelegate inAppManager)
    {
        settings = inAppManager;
    }

    public void SetProductsLoadingListener(LoadProductsListener inAppManager)
    {
        productsListener = inAppManager;
    }

    public void SetPurchaseFlowDelegate(PurchaseFlowDelegate purchaseFlowDelegate)
    {
        purchaseFlow = purchaseFlowDelegate;
    }

    public void Init()
    {
        settings.OnStoreInitialized(true);
    }

    public void LoadProducts(string productIdHeader, List<string> productIds, List<string> permanentProductIds)
    {
        Dictionary<string, decimal> prices = new Dictionary<string, decimal>();
        foreach (string id in productIds)
        {
            prices[id] = Price;
        }
        foreach (string id in permanentProductIds)
        {
            prices[id] = Price;
        }
        productsListener.OnProductsLoaded(prices, Currency);
    }

    public void PurchaseProduct(string productIdHeader, string productId, string payload)
    {
        InAppPurchase purchase = new InAppPurchase { ProductId = productId, Payload = payload };
        if (Paid)
        {
            purchase.State = InAppPurchase.PurchaseState.Purchased;
            purchase.TransactionId = Guid.NewGuid().ToString("N");
            purchase.Receipt = "paid:" + productId + ":" + purchase.TransactionId;
        }
        else
        {
            purchase.State = InAppPurchase.PurchaseState.Failed;
        }
        ((MonoBehaviour)purchaseFlow).StartCoroutine(AnswerNextFrame(purchase));
    }

    IEnumerator AnswerNextFrame(InAppPurchase purchase)
    {
        yield return null;
        purchaseFlow.OnPurchaseFinished(purchase);
    }

    public void ConsumeProduct(string fullProductId)
    {
        Consumed.Add(fullProductId);
    }

    public void RequestRestoreAllPurchases()
    {
    }
}
