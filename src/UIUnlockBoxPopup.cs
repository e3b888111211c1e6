using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup of a timed chest in its slot: start its unlock timer (when no other chest is unlocking)
/// or open it now for gems at the price of the time left.
/// </summary>
public class UIUnlockBoxPopup : UIPopup
{
    [SerializeField]
    private Text tfTitle;
    [SerializeField]
    private Text tfTime;
    [SerializeField]
    private Image icoImage;
    [SerializeField]
    private RectTransform balloonRoot;
    [SerializeField]
    private GameObject startUnlockRoot;
    [SerializeField]
    private Text tfStartUnlock;
    [SerializeField]
    private Text tfOpenNowPrice;

    private TimedBox timedBox;

    public void Setup(TimedBox box, Vector2 position)
    {
        timedBox = box;
        Manager<BoxesManager>.Get().currentSelectedTimedBox = box;
        if (balloonRoot != null)
        {
            balloonRoot.position = position;
        }
        LocalizationManager localization = LocalizationManager.Instance;
        tfTitle.text = localization.GetLocaleString("timed_bag_" + box.timedBoxConfig.Category.ToString().ToLower());
        tfStartUnlock.text = localization.GetLocaleString("timed_bag_taptounlock");
        icoImage.sprite = DatabaseHandler.GetDatabaseOfType<BoxDatabase>().Get<BoxData>(box.timedBoxConfig.Category.ToString()).icon;
        Refresh();
    }

    protected override void Update()
    {
        base.Update();
        if (timedBox != null)
        {
            Refresh();
        }
    }

    void Refresh()
    {
        bool unlocking = timedBox.state == TimedBox.TimedBoxState.waiting;
        startUnlockRoot.SetActive(timedBox.state == TimedBox.TimedBoxState.locked && !Manager<BoxesManager>.Get().IsThereTimedBoxOpening());
        tfTime.text = unlocking ? UIUtils.SecondsToTimeString(Manager<BoxesManager>.Get().CurrentOpeningTimedBoxTimer(), "0")
                                : UIUtils.SecondsToTimeStringOnlyHours(timedBox.timeMax);
        tfOpenNowPrice.text = OpenNowPrice().ToString();
    }

    int OpenNowPrice()
    {
        if (timedBox.state == TimedBox.TimedBoxState.waiting)
        {
            return Manager<BoxesManager>.Get().CurrentOpeningPrice();
        }
        return timedBox.timedBoxConfig.MaxPriceToOpen();
    }

    public void Signal_OnStartUnlockRelease()
    {
        if (timedBox.state != TimedBox.TimedBoxState.locked || Manager<BoxesManager>.Get().IsThereTimedBoxOpening())
        {
            return;
        }
        Manager<BoxesManager>.Get().SendStartTimedBoxRequest(timedBox);
        UIManager.Instance.Hide<UIUnlockBoxPopup>();
    }

    public void Signal_OnOpenNowRelease()
    {
        if (!PlayerData.Instance.CurrenciesData.CanAfford(CostData.CurrencyTypes.HardCurrency, OpenNowPrice()))
        {
            UIManager.Instance.Hide<UIUnlockBoxPopup>();
            UIManager.Instance.Get<UIHeader>().GoToShopSection("HardCurrency");
            return;
        }
        Manager<BoxesManager>.Get().currentSelectedTimedBox = timedBox;
        Manager<BoxesManager>.Get().SendOpenWaitingTimedBoxRequest(timedBox.slotId);
        UIManager.Instance.Hide<UIUnlockBoxPopup>();
    }

    public void Signal_OnCloseRelease()
    {
        if (TimedBoxTutorial.CanCloseUnlockBoxPopup())
        {
            UIManager.Instance.Hide<UIUnlockBoxPopup>();
        }
    }
}
