using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Card face for soft or hard currency won in a chest; the amount is credited when the card is collected.
/// </summary>
public class UICardCurrency : UICardContent
{
    [SerializeField]
    private Text tfAmount;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Sprite softIcon;
    [SerializeField]
    private Sprite hardIcon;

    private bool collected;

    public override void Setup(BoxItem boxItem, UICard uiCard)
    {
        base.Setup(boxItem, uiCard);
        collected = false;
        tfAmount.text = "+" + boxItem.quantity.ToString();
        icon.sprite = boxItem.type == BoxItem.BoxItemType.hardCurr ? hardIcon : softIcon;
    }

    public BoxItem GetPrize()
    {
        return BoxItemRef;
    }

    public override void OnStartRotation()
    {
        base.OnStartRotation();
        GameAudioManager.Instance.PlaySound("menu_card_common");
    }

    public void Collect()
    {
        if (collected)
        {
            return;
        }
        collected = true;
        BoxItem prize = GetPrize();
        if (prize.type == BoxItem.BoxItemType.hardCurr)
        {
            int from = (int)PlayerData.Instance.CurrenciesData.HardCurrency;
            PlayerData.Instance.CurrenciesData.AddHardCurrency(prize.quantity);
            UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(from, prize.quantity, UICurrency.CurrencyTypes.Hard, transform.position);
        }
        else
        {
            int from = (int)PlayerData.Instance.CurrenciesData.SoftCurrency;
            PlayerData.Instance.CurrenciesData.AddSoftCurrency(prize.quantity);
            UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(from, prize.quantity, UICurrency.CurrencyTypes.Soft, transform.position);
        }
        UIManager.Instance.Get<UIHeader>().UpdateCurrency();
    }
}
