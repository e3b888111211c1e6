using DailyDeals;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Daily-deal item card for coins or gems: the amount, its icon and, for bundles, a description line.
/// </summary>
public class UIDailyDealsCurrencyItem : UIDailyDealsItem
{
    [SerializeField]
    private Text tfAmount;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private GameObject descriptionRoot;
    [SerializeField]
    private Text tfDescription;

    public override void OnSetup(OfferItemData itemData)
    {
        base.OnSetup(itemData);
        bool hard = ProductIdsMapper.ProductIsHardCurrency(itemData.productId);
        tfAmount.text = StringUtils.FormatGroupSeparator(itemData.productQuantity);
        icon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(hard ? "sp_HardCurrency_3" : "sp_SoftCurrency_3");
        tfDescription.text = LocalizationManager.Instance.GetLocaleString(hard ? "menu_gems" : "menu_coins");
    }

    public void ActiveDescription(bool active)
    {
        descriptionRoot.SetActive(active);
    }
}
