using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Free rewards: the free coins (collect when ready, else the countdown) and the progressive video rewards (watch a
/// video for the next prize, the prize credited when the server confirms the video).
/// </summary>
public class UIFreeCoinsPopup : UIPopup
{
    [SerializeField] private Text tfTitle;
    [SerializeField] private Text tfCoinsAmount;
    [SerializeField] private Text tfCollect;
    [SerializeField] private Button btCollect;
    [SerializeField] private CountdownShower coinsCountdown;
    [SerializeField] private Text tfVideoPrize;
    [SerializeField] private Image videoPrizeIcon;
    [SerializeField] private Button btWatch;
    [SerializeField] private CountdownShower videoCountdown;

    public bool IsCollectingReward { get; private set; }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        IsCollectingReward = false;
        tfTitle.text = LocalizationManager.Instance.GetLocaleString("free_rewards_title");
        tfCollect.text = LocalizationManager.Instance.GetLocaleString("menu_collect_now");
        FreeCoinsDataHandler.Instance.OnRewardReadyListeners -= RefreshFreeCoins;
        FreeCoinsDataHandler.Instance.OnRewardReadyListeners += RefreshFreeCoins;
        coinsCountdown.OnTimeEnd -= RefreshFreeCoins;
        coinsCountdown.OnTimeEnd += RefreshFreeCoins;
        videoCountdown.OnTimeEnd -= OnVideoCooldownEnd;
        videoCountdown.OnTimeEnd += OnVideoCooldownEnd;
        RefreshFreeCoins();
        RefreshProgressiveRewards();
    }

    protected override void InvokeHideEnd()
    {
        FreeCoinsDataHandler.Instance.OnRewardReadyListeners -= RefreshFreeCoins;
        base.InvokeHideEnd();
    }

    private void RefreshFreeCoins()
    {
        FreeCoinsDataHandler handler = FreeCoinsDataHandler.Instance;
        bool ready = handler.IsFreeCoinsBonusReady(false);
        tfCoinsAmount.text = handler.FreeCoinsAmount.ToString();
        btCollect.interactable = ready && !IsCollectingReward;
        tfCollect.gameObject.SetActive(ready);
        coinsCountdown.gameObject.SetActive(!ready);
        if (!ready)
        {
            coinsCountdown.SetRemainigTime(handler.TimeToNextFreeCoinsBonus());
        }
    }

    public void RefreshProgressiveRewards()
    {
        GolfVideoAds videoAds = GolfVideoAds.Instance;
        golf.item_won prize = videoAds.NextProgressivePrize;
        bool available = prize != null;
        btWatch.interactable = available;
        videoCountdown.gameObject.SetActive(!available && videoAds.ProgressiveVideoAdsCooldown > 0);
        if (available)
        {
            tfVideoPrize.text = "x" + prize.quantity;
            videoPrizeIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(ProductIdsMapper.ProductIsHardCurrency(prize.items_id) ? "sp_HardCurrency_1" : "sp_SoftCurrency_1");
        }
        else if (videoAds.ProgressiveVideoAdsCooldown > 0)
        {
            videoCountdown.SetRemainigTime(videoAds.ProgressiveVideoAdsCooldown);
        }
    }

    /// <summary>
    /// The server confirmed the video: the prize it was watched for is credited and flown to the header.
    /// </summary>
    public void ProgressiveRewardSuccess()
    {
        golf.video_progressive previous = GolfVideoAds.Instance.ProgressiveVideoAdsPrevious;
        int index = previous == null ? -1 : previous.prize_index - 1;
        if (index >= 0 && index < previous.prize_list.Count)
        {
            golf.item_won prize = previous.prize_list[index];
            if (ProductIdsMapper.ProductIsHardCurrency(prize.items_id))
            {
                int before = (int)PlayerData.Instance.CurrenciesData.HardCurrency;
                PlayerData.Instance.CurrenciesData.AddHardCurrency(prize.quantity);
                UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(before, prize.quantity, UICurrency.CurrencyTypes.Hard, videoPrizeIcon.transform.position);
            }
            else if (ProductIdsMapper.ProductIsSoftCurrency(prize.items_id))
            {
                int before = (int)PlayerData.Instance.CurrenciesData.SoftCurrency;
                PlayerData.Instance.CurrenciesData.AddSoftCurrency(prize.quantity);
                UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(before, prize.quantity, UICurrency.CurrencyTypes.Soft, videoPrizeIcon.transform.position);
            }
        }
        RefreshProgressiveRewards();
    }

    public void ProgressiveRewardFail()
    {
        RefreshProgressiveRewards();
    }

    private void OnVideoCooldownEnd()
    {
        OnVideoAdsResponse.Send("progressiveReward");
    }

    public void Signal_OnWatchRelease()
    {
        if (IsAnimating || !btWatch.interactable)
        {
            return;
        }
        btWatch.interactable = false;
        GolfVideoAds.Instance.RequestRewardedVideo();
    }

    public void Signal_OnCollectRelease()
    {
        if (IsAnimating || IsCollectingReward || !FreeCoinsDataHandler.Instance.IsFreeCoinsBonusReady(false))
        {
            return;
        }
        StartCoroutine(CollectCoroutine());
    }

    private IEnumerator CollectCoroutine()
    {
        IsCollectingReward = true;
        btCollect.interactable = false;
        int amount = FreeCoinsDataHandler.Instance.FreeCoinsAmount;
        int before = (int)PlayerData.Instance.CurrenciesData.SoftCurrency;
        OnGetFreeCoins.Send(golf.collect_free_bonus_request.game_type_enum.Coins);
        PlayerData.Instance.CurrenciesData.AddSoftCurrency(amount);
        GameAudioManager.Instance.PlaySound("collect_coins");
        UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(before, amount, UICurrency.CurrencyTypes.Soft, btCollect.transform.position);

        yield return new WaitForSeconds(0.8f);

        IsCollectingReward = false;
        RefreshFreeCoins();
    }

    public void Signal_OnCloseRelease()
    {
        if (IsAnimating || IsCollectingReward)
        {
            return;
        }
        UIManager.Instance.Hide<UIFreeCoinsPopup>();
    }
}
