using System.Collections.Generic;
using DailyDeals;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup of a chest sold in the shop: what it holds and its price; buying it through its deal and
/// opening the chest once the purchase is confirmed.
/// </summary>
public class UIShopBoxInfoPopup : UIPopup, IDealsListener, GolfDailyDealsManager.IDealsPurchaseListener
{
    private static ProductData product;
    private static DailyOffer offer;

    [SerializeField]
    private Text tfTitle;
    [SerializeField]
    private Text tfItems;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private UICurrencyIconConfig price;

    private BoxConfig boxConfig;

    public static void Setup(ProductData boxProduct, DailyOffer boxOffer)
    {
        product = boxProduct;
        offer = boxOffer;
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        boxConfig = ConfigurationManager.Instance.BoxesConfigs.GetBoxConfig(product.ProductId);
        string category = boxConfig != null ? boxConfig.Category.ToString() : "common";
        tfTitle.text = LocalizationManager.Instance.GetLocaleString("box_" + category.ToLower());
        tfItems.text = "x" + (boxConfig != null ? boxConfig.ItemsNumber : 0);
        icon.sprite = DatabaseHandler.GetDatabaseOfType<BoxDatabase>().Get<BoxData>(category).icon;
        if (offer.offerData.IsInappPurchase)
        {
            price.SetupAndActivate(GolfInApps.Instance.GetPriceString(offer.offerData.InappPurchaseId), newActive: false);
        }
        else
        {
            price.SetupAndActivate(StringUtils.FormatGroupSeparator(offer.GetPrice()), true, offer.GetCurrency());
        }
        DailyDealsManager.Instance.Subscribe(this);
        GolfDailyDealsManager.GetInstance.Subscribe(this);
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
        DailyDealsManager.Instance.Unsubscribe(this);
        GolfDailyDealsManager.GetInstance.Unsubscribe(this);
    }

    public void Signal_OnBuyRelease()
    {
        if (!IsAnimating && offer != null && offer.GetCanBeBought())
        {
            GolfDailyDealsManager.GetInstance.TryBuyDeal(offer.offerData.offerID);
        }
    }

    public void Signal_OnCloseRelease()
    {
        if (!IsAnimating)
        {
            UIManager.Instance.Hide<UIShopBoxInfoPopup>();
        }
    }

    public void OnDealsChanged()
    {
        if (GolfDailyDealsManager.GetInstance.AreDealsChanged)
        {
            UIManager.Instance.Hide<UIShopBoxInfoPopup>();
        }
    }

    public void OnDealsAreEnding()
    {
        UIManager.Instance.Hide<UIShopBoxInfoPopup>();
    }

    public void OnDealCardUpdated(string id, DailyOffer card)
    {
        if (offer != null && id == offer.offerData.offerID && !card.GetCanBeBought())
        {
            UIManager.Instance.Hide<UIShopBoxInfoPopup>();
        }
    }

    // The chest bought is opened right away.
    public void OnDealCardUpdatedInApp(List<golf.user_info_update> productUpdates)
    {
        foreach (golf.user_info_update update in productUpdates)
        {
            if (update.product_id == product.ProductId && boxConfig != null)
            {
                Manager<BoxesManager>.Get().AddBoxes(update.product_id, update.delta_amount);
                UIManager.Instance.Hide<UIShopBoxInfoPopup>();
                UIOpenBoxPage.fromShop = true;
                Manager<BoxesManager>.Get().OpenBox(boxConfig.Category);
                return;
            }
        }
    }
}
