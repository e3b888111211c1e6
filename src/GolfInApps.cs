using System.Collections.Generic;
using Mit_InApps.Delegates;
using Mit_InApps.Store;
using Mit_InApps.Utils;
using Mit_InApps.Validation;
using Mit_InApps.Validation.Implementations;
using Mit_ServicesUtils;
using TorroLor.MUGOlf;
using UnityEngine;

/// <summary>
/// The game's in-app purchases: store prices, purchases of products and shop deals through the
/// store, receipts validated by the game server, and the granted products applied to the player.
/// </summary>
public class GolfInApps : MonoBehaviour, StoreSettingsDelegate, LoadProductsListener, PurchaseFlowDelegate, ValidatorListener
{
    public static GolfInApps Instance;

    [SerializeField]
    private string productIdHeader = "com.golf.";
    [SerializeField]
    private string goldenShotProductId = "golden_shot_0";

    private StoreImplementation store;
    private GolfServerInappValidator validator;
    private readonly Dictionary<string, decimal> prices = new Dictionary<string, decimal>();
    private readonly List<string> requestedProducts = new List<string>();
    private readonly List<GolfInAppsPricesRefreshListener> listeners = new List<GolfInAppsPricesRefreshListener>();
    private readonly Dictionary<string, string> dealIdByProduct = new Dictionary<string, string>();
    private string currencyCode = string.Empty;
    private bool storeReady;

    public bool IsPayingCustomer { get; private set; }

    void Awake()
    {
        Instance = this;
        validator = gameObject.AddComponent<GolfServerInappValidator>();
        validator.SetValidatorListener(this);
        store = new StoreStandInImplementation();
        store.SetStoreSettingsDelegate(this);
        store.SetProductsLoadingListener(this);
        store.SetPurchaseFlowDelegate(this);
        store.Init();
    }

    public void OnSessionStateReceived(bool isPayingCustomer)
    {
        IsPayingCustomer = isPayingCustomer;
        LoadProducts(new List<string> { goldenShotProductId });
    }

    public string GetGoldenShotProductId()
    {
        return goldenShotProductId;
    }

    public void AddListener(GolfInAppsPricesRefreshListener listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void RemoveListener(GolfInAppsPricesRefreshListener listener)
    {
        listeners.Remove(listener);
    }

    public bool IsProductAvailable(string productId)
    {
        if (!prices.ContainsKey(productId))
        {
            LoadProducts(new List<string> { productId });
        }
        return storeReady && prices.ContainsKey(productId);
    }

    public string GetPriceString(string productId)
    {
        decimal price;
        if (!prices.TryGetValue(productId, out price))
        {
            LoadProducts(new List<string> { productId });
        }
        return prices.TryGetValue(productId, out price) ? FormatPrice(price) : "-";
    }

    // The price before the discount, freePercentage being the part given for free.
    public string GetPreviousPriceText(string productId, int freePercentage)
    {
        decimal price;
        if (!prices.TryGetValue(productId, out price) || freePercentage >= 100)
        {
            return GetPriceString(productId);
        }
        return FormatPrice(decimal.Round(price * 100m / (100 - freePercentage), 2));
    }

    string FormatPrice(decimal price)
    {
        return price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " " + currencyCode;
    }

    void LoadProducts(List<string> productIds)
    {
        List<string> toLoad = productIds.FindAll(id => !string.IsNullOrEmpty(id) && !requestedProducts.Contains(id));
        if (toLoad.Count == 0 || !storeReady)
        {
            return;
        }
        requestedProducts.AddRange(toLoad);
        store.LoadProducts(productIdHeader, toLoad, new List<string>());
    }

    public void PurchaseProduct(string productId)
    {
        store.PurchaseProduct(productIdHeader, productId, PlayerData.Instance.Id);
    }

    public void PurchaseShopDeal(string dealId, string productId)
    {
        dealIdByProduct[productId] = dealId;
        PurchaseProduct(productId);
    }

    #region Store callbacks
    public void OnStoreInitialized(bool success)
    {
        storeReady = success;
    }

    public void OnProductsLoaded(Dictionary<string, decimal> loadedPrices, string currency)
    {
        currencyCode = currency;
        foreach (KeyValuePair<string, decimal> pair in loadedPrices)
        {
            prices[pair.Key] = pair.Value;
        }
        foreach (GolfInAppsPricesRefreshListener listener in listeners.ToArray())
        {
            listener.RefreshPrices();
        }
    }

    public void OnPurchaseFinished(InAppPurchase purchase)
    {
        if (purchase.State != InAppPurchase.PurchaseState.Purchased)
        {
            Debug.Log("GolfInApps: purchase of " + purchase.ProductId + " " + purchase.State);
            GolfAnalytics.Instance.OnInAppPurchaseFinished(purchase.ProductId, purchase.TransactionId, false);
            OnPurchaseFailed(purchase.ProductId);
            return;
        }

        GenericParameters parameters = new GenericParameters();
        parameters["transaction_id"] = purchase.TransactionId;
        parameters["receipt"] = purchase.Receipt;
        string dealId;
        if (dealIdByProduct.TryGetValue(purchase.ProductId, out dealId))
        {
            parameters["deal_id"] = dealId;
        }
        validator.ValidatePurchase(purchase.ProductId, parameters);
    }

    public void Listener_OnValidationResult(PurchaseValidationResult result)
    {
        GolfAnalytics.Instance.OnInAppPurchaseFinished(result.ProductId, result.Extra.GetString("transaction_id"), result.IsValid);
        if (!result.IsValid)
        {
            OnPurchaseFailed(result.ProductId);
            return;
        }

        store.ConsumeProduct(productIdHeader + result.ProductId);
        IsPayingCustomer = true;
        List<golf.user_info_update> updates = (List<golf.user_info_update>)result.Extra["product_updates"];
        string dealId = result.Extra.GetString("deal_id");
        dealIdByProduct.Remove(result.ProductId);
        if (!string.IsNullOrEmpty(dealId))
        {
            GolfDailyDealsManager.GetInstance.ProcessSoftPurchase(dealId, updates);
        }
        else
        {
            foreach (golf.user_info_update update in updates)
            {
                PlayerData.Instance.UserProducts.UpdateProduct(update.product_id, update.type, (ulong)update.final_amount);
            }
        }
        UIManager.Instance.Get<UIHeader>().UpdateCurrency();
        GolfPromotions.Instance.OnPurchaseFinished(result.ProductId, true);
    }
    #endregion

    void OnPurchaseFailed(string productId)
    {
        GolfPromotions.Instance.OnPurchaseFinished(productId, false);
        dealIdByProduct.Remove(productId);
        if (UIManager.Instance.IsActiveInScene<UIWaitingPopup>())
        {
            UIManager.Instance.Hide<UIWaitingPopup>();
        }
        if (productId == goldenShotProductId)
        {
            UIManager.Instance.Get<UILuckyShotInGamePage>().OnPurchaseFail();
        }
    }
}
