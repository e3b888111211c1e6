using System;
using System.Collections.Generic;
using UnityEngine;
using CyveNix;

/// <summary>
/// The game's promotions: the promo systems configured in ConfigurationManager, fed with the game's events
/// (session, level up, purchases), their panels shown from the main page.
/// </summary>
public class GolfPromotions : PromoSystemManager
{
    public static GolfPromotions Instance
    {
        get { return (GolfPromotions)instance; }
    }

    private PromoExtraData promoExtraData = new PromoExtraData();

    public PromoExtraData PromoExtraData
    {
        get { return promoExtraData; }
    }

    public string ShownPanelPromoId { get; private set; }

    public event Action<string, bool> PromoStateChanged;
    public event Action PromotionsUpdated;

    public void TriggerOnSessionStateEvents(bool isFirstTimePlaying)
    {
        DeferPromotionEventsToInitializationEnd();
        OnSessionStateReceived(isFirstTimePlaying);

        TriggerPromotionEvent(GolfPromoEventIds.EVENT_SESSION_STARTED);
        TriggerPromotionEvent(GolfPromoEventIds.EVENT_USER_LOGGED_IN);
    }

    public void TriggerLevelUpPromotionEvents()
    {
        int level = PlayerData.Instance.ActivityDetails.Level;
        TriggerPromotionEvent(GolfPromoEventIds.EVENT_PLAYER_LEVEL_UP);
        TriggerPromotionEvent(GolfPromoEventIds.EVENT_PLAYER_LEVEL_UP_NUMBER.Replace("$", level.ToString()));
        TriggerPromotionEvent(level % 2 == 0 ? GolfPromoEventIds.EVENT_PLAYER_EVEN_LEVEL_UP : GolfPromoEventIds.EVENT_PLAYER_ODD_LEVEL_UP);
    }

    public List<string> GetAllCommonPromos()
    {
        return GetAllActivePromoIds().FindAll(promoId => !promoExtraData.IsPomPromo(promoId));
    }

    public void OnPromoPanelClosed(string promoId, bool purchaseRequested)
    {
        ShownPanelPromoId = null;
        if (purchaseRequested)
        {
            OnPromoPopupAction(promoId);
        }
        else
        {
            OnPromoPopupDismissed(promoId);
        }
    }

    protected override void OnPromoActivated(string promoSystemId, string promoId)
    {
        Debug.Log("Promotions: " + promoId + " activated (" + promoSystemId + ")");
        if (PromoStateChanged != null) PromoStateChanged(promoId, true);
    }

    protected override void OnPromoDeactivated(string promoSystemId, string promoId)
    {
        Debug.Log("Promotions: " + promoId + " deactivated (" + promoSystemId + ")");
        if (ShownPanelPromoId == promoId) ShownPanelPromoId = null;
        if (PromoStateChanged != null) PromoStateChanged(promoId, false);
    }

    protected override bool CanShowPromoPanel(string promoId)
    {
        return string.IsNullOrEmpty(ShownPanelPromoId) && GetAllActivePromoIds().Contains(promoId);
    }

    protected override void TriggerPromoPanel(string promoId)
    {
        ShownPanelPromoId = promoId;
        Debug.Log("Promotions: panel of " + promoId + " shown, product " + GetInappProductIdForPromo(promoId)
            + ", ends in " + Mathf.CeilToInt(GetBadgeRemainingTimeForPromo(promoId)) + "s");
        UIManager.Instance.Show<UIPromoPanel>().Setup(promoId);
    }

    protected override void HandlePurchaseFinished(string productId, bool success)
    {
        if (success)
        {
            TriggerPromotionEvent(GolfPromoEventIds.EVENT_GENERIC_IN_APP_PURCHASE);
            TriggerPromotionEvent(GolfPromoEventIds.EVENT_SPECIFIC_IN_APP_PURCHASE.Replace("$", productId));
        }
    }

    protected override List<RawConfigurationData> GetConfigurations()
    {
        List<RawConfigurationData> configurations = new List<RawConfigurationData>();
        foreach (ConfigurationManager.PromoSystemData data in ConfigurationManager.Instance.GetMcPromoSystemData().Values)
        {
            if (!string.IsNullOrEmpty(data.LatestDataString))
            {
                configurations.Add(new RawConfigurationData(data.PromoSystemID, data.LatestDataString));
            }
        }
        return configurations;
    }

    protected override PromoBundlesDownloader CreateBundlesDownloader()
    {
        return new GolfPromoBundlesDownloader();
    }

    protected override PromoSystemContainer CreatePromoSystemContainer(RawConfigurationData configuration)
    {
        return new GolfPromoContainer(configuration, this, bundlesDownloader);
    }

    protected override void OnInitializationBegin()
    {
        Debug.Log("Promotions: initialization");
    }

    protected override void OnInitializationEnd()
    {
        Debug.Log("Promotions: " + containers.Count + " promo systems, active promos: " + string.Join(",", GetAllActivePromoIds()));
    }

    protected override void OnContainersResetBegin()
    {
        ShownPanelPromoId = null;
    }

    protected override void OnContainersResetDone()
    {
        Debug.Log("Promotions: promo systems reset");
    }

    protected override void OnContainersRestartDone()
    {
        Debug.Log("Promotions: promo systems restarted, active promos: " + string.Join(",", GetAllActivePromoIds()));
    }

    protected override void OnContainersUpdated()
    {
        if (PromotionsUpdated != null) PromotionsUpdated();
    }

    protected override string GetGameSpecificOfferPopupDismissEvent(string promoId)
    {
        return GolfPromoEventIds.EVENT_SPECIFIC_OFFER_POPUP_DISMISS.Replace("$", promoId);
    }
}
