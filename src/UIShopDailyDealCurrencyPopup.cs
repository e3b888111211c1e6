/*
 * Shows one soft-currency daily deal. OnShow looks up the offer by id, fills the title,
 * description, price and a coin icon chosen by amount, and subscribes to both deal managers;
 * InvokeHideEnd later unsubscribes. The buy button hands the purchase to GolfDailyDealsManager.
 * The result arrives through the listener callbacks, which play a sound and a currency animation
 * and then close the popup after a delay. The popup also hides when the deals change or end, and
 * it keeps the shop particles stopped while it is open.
 */
using System.Collections;
using System.Collections.Generic;
using DailyDeals;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

public class UIShopDailyDealCurrencyPopup : UIPopup, IDealsListener, GolfDailyDealsManager.IDealsPurchaseListener {
    [SerializeField]
    private Text tfTitle;

    [SerializeField]
    private GameObject btBuyGO;

    [SerializeField]
    private UICurrencyIconConfig Price;

    [SerializeField]
    private Image currencyIcon;

    [SerializeField]
    private Text tfDescription;

    private DailyOffer DailyDeal;

    /// <summary>
    /// Quantity of the offer's first item, cached by SetupPopup. PurchaseFeedback reuses it for
    /// both the animation and the wallet credit.
    /// </summary>
    private int amount;

    /// <summary>
    /// An id with no current offer hides the popup at once and registers no listeners. Otherwise
    /// the UI is filled before the subscriptions are made.
    /// </summary>
    public void OnShow(string dealId) {
        DailyDeal = DailyDealsManager.Instance.GetCurrentOfferById(dealId);
        if (DailyDeal == null) {
            UIManager.Instance.Hide<UIShopDailyDealCurrencyPopup>();
        } else {
            SetupPopup();
            DailyDealsManager.Instance.Subscribe(this);
            GolfDailyDealsManager.GetInstance.Subscribe(this);
        }
    }

    private void SetupPopup() {
        tfTitle.text = LocalizationManager.Instance.GetLocaleString(DailyDeal.offerData.titleTag);
        // Only items[0] is read, so any further items in the offer are neither shown nor credited
        // by this popup.
        amount = DailyDeal.offerData.items[0].productQuantity;
        // The localized description holds a "$" placeholder, which is replaced by the amount
        // formatted with group separators.
        tfDescription.text = LocalizationManager.Instance.GetLocaleString(DailyDeal.offerData.descriptionTag).Replace("$", StringUtils.FormatGroupSeparator(amount));
        btBuyGO.SetActive(value: true);
        // In-app offers show the price string from GolfInApps. Otherwise the offer's own price and
        // currency are shown.
        if (DailyDeal.offerData.IsInappPurchase) {
            Price.SetupAndActivate(GolfInApps.Instance.GetPriceString(DailyDeal.offerData.InappPurchaseId), newActive: false);
        } else {
            Price.SetupAndActivate(StringUtils.FormatGroupSeparator(DailyDeal.GetPrice()), inGameCurrency: true, DailyDeal.GetCurrency());
        }
        string msg = null;
        // Three icon tiers by amount: up to 10000 gives _3, 10001 to 50000 gives _4, and anything
        // above gives _5. For example, 25000 selects sp_SoftCurrency_4.
        msg = ((amount <= 10000) ? "sp_SoftCurrency_3" : ((amount <= 50000) ? "sp_SoftCurrency_4" : "sp_SoftCurrency_5"));
        currencyIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(msg);
    }

    public void Signal_OnCloseRelease() {
        if (!IsAnimating) {
            UIManager.Instance.Hide<UIShopDailyDealCurrencyPopup>();
        }
    }

    public void Signal_OnBuyRelease() {
        // Ignored while animating or without a deal. This call only starts the purchase, and
        // feedback comes later through OnDealCardUpdatedInApp.
        if (!IsAnimating && DailyDeal != null) {
            GolfDailyDealsManager.GetInstance.TryBuyDeal(DailyDeal.offerData.offerID);
        }
    }

    protected override void InvokeShowStart() {
        // Shop particles are stopped before the show animation starts and are restarted only in
        // InvokeHideEnd.
        Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, stopEmitting: true);
        base.InvokeShowStart();
    }

    protected override void InvokeHideEnd() {
        base.InvokeHideEnd();
        // Pairs with the subscriptions in OnShow, so callbacks stop once the popup has fully
        // hidden.
        DailyDealsManager.Instance.Unsubscribe(this);
        GolfDailyDealsManager.GetInstance.Unsubscribe(this);
        Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);
    }

    protected override void Update() {
        base.Update();
        // Any shop particles that start playing while the popup is open are stopped again on the
        // next frame.
        if (Manager<UIParticlesManager>.Instance.IsPlayingParticles(ParticleType.Shop)) {
            Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, stopEmitting: true);
        }
    }

    public void OnDealsChanged() {
        // A change notification alone does not close the popup; it closes only when the manager
        // reports AreDealsChanged.
        if (GolfDailyDealsManager.GetInstance.AreDealsChanged) {
            UIManager.Instance.Hide<UIShopDailyDealCurrencyPopup>();
        }
    }

    public void OnDealsAreEnding() {
        UIManager.Instance.Hide<UIShopDailyDealCurrencyPopup>();
    }

    public void OnDealCardUpdated(string id, DailyOffer card) {
    }

    /// <summary>
    /// Gives the currency animation the given delay before the popup hides.
    /// </summary>
    private IEnumerator ClosePopupInternalDelayed(float delay) {
        yield return new WaitForSeconds(delay);
        UIManager.Instance.Hide<UIShopDailyDealCurrencyPopup>();
    }

    public void OnDealCardUpdatedInApp(List<golf.user_info_update> productUpdates) {
        // Only the first soft-currency update triggers feedback, and the break keeps a single
        // purchase from running it twice.
        foreach (golf.user_info_update item in productUpdates) {
            if (ProductIdsMapper.ProductIsSoftCurrency(item.product_id)) {
                PurchaseFeedback(item.delta_amount, updateWallet: true);
                break;
            }
        }
    }

    /// <summary>
    /// Plays the coin sound and refreshes the header. It then flies the cached amount from the
    /// icon's position, hides the buy button against repeat taps and schedules the close one second
    /// later.
    /// </summary>
    private void PurchaseFeedback(int value, bool updateWallet = false) {
        GameAudioManager.Instance.PlaySound("collect_coins", false);
        UIManager.Instance.Get<UIHeader>().UpdateCurrency();
        // This total is read before the optional wallet credit at the end of this method.
        int totalValue = (int)PlayerData.Instance.CurrenciesData.SoftCurrency;
        UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(totalValue, amount, UICurrency.CurrencyTypes.Soft, currencyIcon.transform.position, false);
        btBuyGO.SetActive(value: false);
        StartCoroutine(ClosePopupInternalDelayed(1f));
        // The one caller shown, the in-app path, passes true, so the cached amount is added to the
        // local soft-currency balance.
        if (updateWallet) {
            PlayerData.Instance.CurrenciesData.AddSoftCurrency(amount);
        }
    }
}
