using UnityEngine;
using UnityEngine.UI;
using DALTETEC.Core;

/// <summary>
/// A currency prize (Facebook login, first-session gift, upgrade bonus): collected with the back key or the button,
/// then credited and flown to the header.
/// </summary>
public class UIGenericPrizePopup : UIPopup
{
    [SerializeField] private Text tfTitle;
    [SerializeField] private Text tfDescription;
    [SerializeField] private Text tfAmount;
    [SerializeField] private Text tfCollectLabel;
    [SerializeField] private Image prizeIcon;

    private static string title;
    private static string description;
    private static int amount;
    private static bool isSoftCurrency;
    private static int iconIndex;
    private static bool creditOnCollect;

    private bool collected;

    /// <param name="iconIndex">The size of the currency icon (sp_SoftCurrency_N, sp_HardCurrency_N).</param>
    /// <param name="creditOnCollect">Whether collecting adds the amount to the player's currencies.</param>
    public static void Setup(string title, string description, int amount, bool isSoftCurrency, int iconIndex, bool creditOnCollect)
    {
        UIGenericPrizePopup.title = title;
        UIGenericPrizePopup.description = description;
        UIGenericPrizePopup.amount = amount;
        UIGenericPrizePopup.isSoftCurrency = isSoftCurrency;
        UIGenericPrizePopup.iconIndex = iconIndex;
        UIGenericPrizePopup.creditOnCollect = creditOnCollect;
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        collected = false;
        tfTitle.text = title;
        tfDescription.text = description;
        tfAmount.text = StringUtils.FormatGroupSeparator(amount);
        tfCollectLabel.text = LocalizationManager.Instance.GetLocaleString("menu_collect");
        prizeIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>((isSoftCurrency ? "sp_SoftCurrency_" : "sp_HardCurrency_") + iconIndex);
    }

    public override void OnBackButton()
    {
        Signal_OnCollectRelease();
    }

    public void Signal_OnCollectRelease()
    {
        if (IsAnimating || collected)
        {
            return;
        }
        collected = true;

        if (creditOnCollect)
        {
            if (isSoftCurrency)
            {
                int before = (int)PlayerData.Instance.CurrenciesData.SoftCurrency;
                PlayerData.Instance.CurrenciesData.AddSoftCurrency(amount);
                UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(before, amount, UICurrency.CurrencyTypes.Soft, prizeIcon.transform.position);
            }
            else
            {
                int before = (int)PlayerData.Instance.CurrenciesData.HardCurrency;
                PlayerData.Instance.CurrenciesData.AddHardCurrency(amount);
                UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(before, amount, UICurrency.CurrencyTypes.Hard, prizeIcon.transform.position);
            }
        }

        GameAudioManager.Instance.PlaySound(isSoftCurrency ? "collect_coins" : "collect_gems");
        UIManager.Instance.Hide<UIGenericPrizePopup>();
    }
}
