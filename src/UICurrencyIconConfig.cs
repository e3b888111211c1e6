using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A price label: the amount text and, for prices in game currency, the coin or gem icon beside it.
/// </summary>
public class UICurrencyIconConfig : MonoBehaviour
{
    [SerializeField] private Text tfAmount;
    [SerializeField] private Image currencyIcon;

    /// <param name="inGameCurrency">The price is in game currency; otherwise it is a store price text.</param>
    /// <param name="currency">"cash" for gems, else coins.</param>
    /// <param name="newActive">Whether the currency icon shows.</param>
    public void SetupAndActivate(string text, bool inGameCurrency = false, string currency = "", bool newActive = true)
    {
        tfAmount.text = text;
        currencyIcon.gameObject.SetActive(inGameCurrency && newActive);
        if (inGameCurrency)
        {
            currencyIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(currency == "cash" ? "sp_HardCurrency_1" : "sp_SoftCurrency_1");
        }
        ActiveGO(true);
    }

    public void ActiveGO(bool active)
    {
        gameObject.SetActive(active);
    }
}
