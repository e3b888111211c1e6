using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel of an active promo: its product and the time it has left; buying runs the promo's action.
/// </summary>
public class UIPromoPanel : UIPopup
{
    [SerializeField] private Text TfTimer;
    [SerializeField] private Text TfProduct;

    private string promoId;
    private bool purchaseRequested;

    public void Setup(string promoId)
    {
        this.promoId = promoId;
        purchaseRequested = false;
        TfProduct.text = GolfPromotions.Instance.GetInappProductIdForPromo(promoId);
        UpdateTimer();
    }

    protected override void Update()
    {
        base.Update();
        if (!string.IsNullOrEmpty(promoId))
        {
            UpdateTimer();
        }
    }

    private void UpdateTimer()
    {
        float seconds = GolfPromotions.Instance.GetBadgeRemainingTimeForPromo(promoId);
        TfTimer.text = seconds > 0 ? TimeSpan.FromSeconds(Mathf.CeilToInt(seconds)).ToString() : string.Empty;
    }

    public override void OnBackButton()
    {
        Signal_OnBtCloseRelease();
    }

    public void Signal_OnBtBuyRelease()
    {
        if (IsAnimating) return;
        purchaseRequested = true;
        UIManager.Instance.Hide<UIPromoPanel>();
    }

    public void Signal_OnBtCloseRelease()
    {
        if (IsAnimating) return;
        UIManager.Instance.Hide<UIPromoPanel>();
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
        GolfPromotions.Instance.OnPromoPanelClosed(promoId, purchaseRequested);
        promoId = null;
    }
}
