using System.Collections.Generic;
using TorroLor.MUGOlf;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop tile of the free coins: the amount, collect when ready, otherwise the countdown to the next.
/// </summary>
public class UIShopFreeCoins : UIShopPurchaseItem
{
    [SerializeField]
    private Text tfAmount;
    [SerializeField]
    private Text tfCollect;
    [SerializeField]
    private Button btCollect;
    [SerializeField]
    private CountdownShower countdown;

    public override void Setup(ProductData purchase)
    {
        base.Setup(purchase);
        FreeCoinsDataHandler.Instance.OnRewardReadyListeners -= Refresh;
        FreeCoinsDataHandler.Instance.OnRewardReadyListeners += Refresh;
        countdown.OnTimeEnd -= Refresh;
        countdown.OnTimeEnd += Refresh;
        Refresh();
    }

    void OnDestroy()
    {
        if (FreeCoinsDataHandler.Instance != null)
        {
            FreeCoinsDataHandler.Instance.OnRewardReadyListeners -= Refresh;
        }
    }

    void Refresh()
    {
        FreeCoinsDataHandler handler = FreeCoinsDataHandler.Instance;
        bool ready = handler.IsFreeCoinsBonusReady(false);
        tfAmount.text = handler.FreeCoinsAmount.ToString();
        btCollect.interactable = ready;
        tfCollect.gameObject.SetActive(ready);
        countdown.gameObject.SetActive(!ready);
        tfCollect.text = LocalizationManager.Instance.GetLocaleString("menu_collect_now");
        if (!ready)
        {
            countdown.SetRemainigTime(handler.TimeToNextFreeCoinsBonus());
        }
    }

    public void Signal_OnCollectRelease()
    {
        FreeCoinsDataHandler handler = FreeCoinsDataHandler.Instance;
        if (!handler.IsFreeCoinsBonusReady(false))
        {
            return;
        }
        int amount = handler.FreeCoinsAmount;
        int from = (int)PlayerData.Instance.CurrenciesData.SoftCurrency;
        OnGetFreeCoins.Send(golf.collect_free_bonus_request.game_type_enum.Coins);
        PlayerData.Instance.CurrenciesData.AddSoftCurrency(amount);
        UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(from, amount, UICurrency.CurrencyTypes.Soft, transform.position);
        UIManager.Instance.Get<UIHeader>().UpdateCurrency();
        btCollect.interactable = false;

        Dictionary<string, object> achievementData = new Dictionary<string, object>();
        achievementData.Add("freeCoins", amount);
        AchievementsManager.Instance.AchievementEvent<free_coins>(achievementData);
    }
}
