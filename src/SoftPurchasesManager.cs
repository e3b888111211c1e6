/*
 * Sends soft-currency purchase requests and applies the server's reply to player state.
 * RequestSoftPurchase stores the product id, the deal flags and the request time, and
 * ReceiveSoftPurchase reads that stored state to choose a path. Failed deal and daily-deal replies
 * roll hard currency back, successful ones go to the deal managers, and ordinary successes write
 * the returned product amounts, sometimes after a short delay. Only the latest request is
 * remembered, so each reply is judged against it.
 */
using System.Collections;
using System.Collections.Generic;
using golf;
using UnityEngine;
using TorroLor.MUGOlf;

public class SoftPurchasesManager : Manager<SoftPurchasesManager>
{
    #region Fields

    /// <summary>
    /// Seconds after a request during which a matching success reply is held back instead of
    /// applied at once.
    /// </summary>
    private const float waitDelta = 0.5f;

    private float requestHappendAtTime;

    private string currentProductId;

    private bool lastIsDeal;
    private bool lastIsDailyDeal; // last bought product was special daily deal?
    #endregion

    /// <summary>
    /// Must be called before the matching reply arrives, since the reply path depends on the flags
    /// and time stored here.
    /// </summary>
    public void RequestSoftPurchase(string productId, int quantity, bool isDeal = false, bool isDailyDeal = false)
    {
        OnPurchaseProduct.Request(productId, quantity, isDeal);
        currentProductId = productId;
        lastIsDeal = isDeal;
        lastIsDailyDeal = isDailyDeal;

        requestHappendAtTime = Time.realtimeSinceStartup;
    }

    public void ReceiveSoftPurchase(purchase_product_result data)
    {
        if (data.result == purchase_product_result.result_enum.SUCCESS)
        {
            GolfAnalytics.Instance.OnVirtualPurchase(data);
        }

        // The deal flag is checked before the daily-deal flag, so when both are set only the deal
        // path runs.
        if (lastIsDeal)
        {
            // Rollback hard currency if there was error
            if (data.result != purchase_product_result.result_enum.SUCCESS)
            {
                ulong temp = PlayerData.Instance.CurrenciesData.PrevHardCurrency;
                // Difference between the saved previous balance and the current one, e.g. 100
                // before and 80 now gives 20, and spending -20 returns that amount.
                var rollback = (int)(temp - PlayerData.Instance.CurrenciesData.HardCurrency);
                PlayerData.Instance.CurrenciesData.SpendHardCurrency(-rollback);
            }
            else
            {
                // Tell DealsManager that purchase was successful
                Manager<DealsManager>.Instance.BoughtResult(data.purchase_id);
            }
            return;
        }

        if (lastIsDailyDeal)
        {
            // Rollback hard currency if there was error
            if (data.result != purchase_product_result.result_enum.SUCCESS)
            {
                ulong temp = PlayerData.Instance.CurrenciesData.PrevHardCurrency;
                var rollback = (int)(temp - PlayerData.Instance.CurrenciesData.HardCurrency);
                PlayerData.Instance.CurrenciesData.SpendHardCurrency(-rollback);
                // The waiting popup is hidden here only on failure; the success branch does not
                // touch it.
                if (UIManager.Instance.IsActiveInScene<UIWaitingPopup>())
                {
                    UIManager.Instance.Hide<UIWaitingPopup>();
                }
            }
            else
            {
                // Tell GolfDailyDealsManager that purchase was successful
                GolfDailyDealsManager.GetInstance.ProcessSoftPurchase(data.purchase_id, data.product_updates);
            }

            return;
        }
        switch (data.result)
        {
            case purchase_product_result.result_enum.SUCCESS:
                float now = Time.realtimeSinceStartup;
                // A request at 10.0 and a reply at 10.3 for the same id gives 0.3, not above 0.5,
                // so finalizing waits; a reply after 10.5 or for another id is applied at once.
                if (now - requestHappendAtTime > waitDelta || data.purchase_id != currentProductId)
                {
                    FinalizePurchase(data);
                }
                else
                {
                    // Swipe buttons are possible, adding some delay to
                    // wait UIDailyDeal popup to open and finalizing purchase
                    StartCoroutine(FinalizePurchaseDelayed(data, waitDelta));
                }
                break;
            case purchase_product_result.result_enum.ERR_NOT_ENOUGH:
            case purchase_product_result.result_enum.NO_PENDING:
            case purchase_product_result.result_enum.ERR_UNKNOWN_REQUEST:
            default:
                break;
        }
    }

    private void FinalizePurchase(purchase_product_result data)
    {
        List<user_info_update> updates = data.product_updates;

        // With no updates the method returns before the waiting popup is hidden, so the popup
        // stays visible.
        if (updates == null || updates.Count <= 0)
        {
            return;
        }

        if (UIManager.Instance.IsActiveInScene<UIWaitingPopup>())
        {
            UIManager.Instance.Hide<UIWaitingPopup>();
        }

        for (int i = 0, lenUpdates = updates.Count; i < lenUpdates; i++)
        {
            user_info_update update = updates[i];
            // Each update carries the final amount, cast to ulong, rather than a change to add.
            PlayerData.Instance.UserProducts.UpdateProduct(update.product_id, update.type, (ulong)update.final_amount);
        }
    }

    private IEnumerator FinalizePurchaseDelayed(purchase_product_result data, float delay)
    {
        yield return new WaitForSeconds(delay);
        FinalizePurchase(data);
    }
}
