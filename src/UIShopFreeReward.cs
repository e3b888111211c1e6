using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop tile of the progressive video reward: the prize of the next video and a watch button,
/// or the cooldown until the rewards start again. A video watched from here plays over the free rewards popup,
/// which credits its prize.
/// </summary>
public class UIShopFreeReward : UIShopPurchaseItem
{
    [SerializeField]
    private Text tfPrize;
    [SerializeField]
    private Image prizeIcon;
    [SerializeField]
    private Button btWatch;
    [SerializeField]
    private CountdownShower countdown;

    public bool isPrizeAvailable;

    public override void Setup(ProductData purchase)
    {
        base.Setup(purchase);
        countdown.OnTimeEnd -= OnCooldownEnd;
        countdown.OnTimeEnd += OnCooldownEnd;
        UpdateItem();
    }

    public void UpdateItem()
    {
        GolfVideoAds videoAds = GolfVideoAds.Instance;
        golf.item_won prize = videoAds.NextProgressivePrize;
        isPrizeAvailable = prize != null;
        btWatch.interactable = isPrizeAvailable;
        countdown.gameObject.SetActive(!isPrizeAvailable && videoAds.ProgressiveVideoAdsCooldown > 0);
        if (isPrizeAvailable)
        {
            tfPrize.text = "x" + prize.quantity;
            prizeIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(ProductIdsMapper.ProductIsHardCurrency(prize.items_id) ? "sp_HardCurrency_1" : "sp_SoftCurrency_1");
        }
        else if (videoAds.ProgressiveVideoAdsCooldown > 0)
        {
            countdown.SetRemainigTime(videoAds.ProgressiveVideoAdsCooldown);
        }
    }

    // The cooldown is over: the server starts the rewards again.
    void OnCooldownEnd()
    {
        OnVideoAdsResponse.Send("progressiveReward");
    }

    public void Signal_OnWatchRelease()
    {
        if (isPrizeAvailable)
        {
            btWatch.interactable = false;
            UIManager.Instance.Show<UIFreeCoinsPopup>();
            GolfVideoAds.Instance.RequestRewardedVideo();
        }
    }
}
