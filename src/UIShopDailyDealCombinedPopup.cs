using System.Collections.Generic;
using DailyDeals;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup of a deal that bundles several items: the item cards, the price and the buy button.
/// </summary>
public class UIShopDailyDealCombinedPopup : UIPopup, IDealsListener, GolfDailyDealsManager.IDealsPurchaseListener
{
    [SerializeField]
    private Text tfTitle;
    [SerializeField]
    private Transform itemsContainer;
    [SerializeField]
    private UICurrencyIconConfig price;
    [SerializeField]
    private GameObject btBuyGO;

    private DailyOffer deal;
    private readonly List<GameObject> itemViews = new List<GameObject>();

    public void OnShow(string dealId)
    {
        deal = DailyDealsManager.Instance.GetCurrentOfferById(dealId);
        if (deal == null)
        {
            UIManager.Instance.Hide<UIShopDailyDealCombinedPopup>();
            return;
        }
        tfTitle.text = LocalizationManager.Instance.GetLocaleString(deal.offerData.titleTag);
        foreach (GameObject view in itemViews)
        {
            Destroy(view);
        }
        itemViews.Clear();
        foreach (OfferItemData item in deal.offerData.items)
        {
            UIDailyDealsItem prefab = DatabaseHandler.GetDatabaseOfType<UIDailyDealsItemDatabase>().Get<UIDailyDealsItem>(ItemPrefabName(item.productId));
            if (prefab == null)
            {
                continue;
            }
            UIDailyDealsItem view = Instantiate(prefab, itemsContainer, false);
            view.OnSetup(item);
            itemViews.Add(view.gameObject);
        }
        btBuyGO.SetActive(deal.GetCanBeBought());
        if (deal.offerData.IsInappPurchase)
        {
            price.SetupAndActivate(GolfInApps.Instance.GetPriceString(deal.offerData.InappPurchaseId), newActive: false);
        }
        else
        {
            price.SetupAndActivate(StringUtils.FormatGroupSeparator(deal.GetPrice()), true, deal.GetCurrency());
        }
        DailyDealsManager.Instance.Subscribe(this);
        GolfDailyDealsManager.GetInstance.Subscribe(this);
    }

    static string ItemPrefabName(int productId)
    {
        if (ProductIdsMapper.ProductIsBag(productId))
        {
            return "UIDailyDealsBoxItem";
        }
        if (ProductIdsMapper.ProductIsClub(productId) || ProductIdsMapper.ProductIsClubQuantity(productId))
        {
            return "UIDailyDealsClubItem";
        }
        if (ProductIdsMapper.ProductIsHardCurrency(productId) || ProductIdsMapper.ProductIsSoftCurrency(productId))
        {
            return "UIDailyDealsCurrencyItem";
        }
        if (ProductIdsMapper.ProductIsPlaceholderItem(productId))
        {
            return "UIDailyDealsRandomItem";
        }
        return ProductIdsMapper.ProductIsSkin(productId) ? "UIDailyDealsSkinItem" : "UIDailyDealsBallItem";
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
        DailyDealsManager.Instance.Unsubscribe(this);
        GolfDailyDealsManager.GetInstance.Unsubscribe(this);
    }

    public void Signal_OnBuyRelease()
    {
        if (!IsAnimating && deal != null)
        {
            GolfDailyDealsManager.GetInstance.TryBuyDeal(deal.offerData.offerID);
        }
    }

    public void Signal_OnCloseRelease()
    {
        if (!IsAnimating)
        {
            UIManager.Instance.Hide<UIShopDailyDealCombinedPopup>();
        }
    }

    public void OnDealsChanged()
    {
        if (GolfDailyDealsManager.GetInstance.AreDealsChanged)
        {
            UIManager.Instance.Hide<UIShopDailyDealCombinedPopup>();
        }
    }

    public void OnDealsAreEnding()
    {
        UIManager.Instance.Hide<UIShopDailyDealCombinedPopup>();
    }

    public void OnDealCardUpdated(string id, DailyOffer card)
    {
        if (deal != null && id == deal.offerData.offerID)
        {
            btBuyGO.SetActive(card.GetCanBeBought());
        }
    }

    public void OnDealCardUpdatedInApp(List<golf.user_info_update> productUpdates)
    {
        GameAudioManager.Instance.PlaySound("collect_coins", false);
        UIManager.Instance.Get<UIHeader>().UpdateCurrency();
        UIManager.Instance.Hide<UIShopDailyDealCombinedPopup>();
    }
}
