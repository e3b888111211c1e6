using UnityEngine;
using UnityEngine.UI;
using DALTETEC.Core;

/// <summary>
/// Invites the player to install the new version of the game from the store, with the reward it gives.
/// </summary>
public class UIUpgradeGamePopup : UIPopup
{
    [SerializeField] private Text tfTitle;
    [SerializeField] private Text tfDescription;
    [SerializeField] private Text tfFooter;
    [SerializeField] private Text tfReward;
    [SerializeField] private Text tfUpgradeLabel;
    [SerializeField] private GameObject rewardGo;
    [SerializeField] private Image rewardIcon;

    public void SetupPopup(bool showReward, string title, string description, string footer, int reward, bool isSoftCurrency, int iconIndex)
    {
        tfTitle.text = title;
        tfDescription.text = description;
        tfFooter.text = footer;
        tfUpgradeLabel.text = LocalizationManager.Instance.GetLocaleString("upgrade_button");
        rewardGo.SetActive(showReward && reward > 0);
        tfReward.text = StringUtils.FormatGroupSeparator(reward);
        rewardIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>((isSoftCurrency ? "sp_SoftCurrency_" : "sp_HardCurrency_") + iconIndex);
    }

    public void Signal_OnUpgradeRelease()
    {
        if (IsAnimating)
        {
            return;
        }
        Application.OpenURL(ConfigurationManager.Instance.GeneralConfigs.GetStringValue("storeUrl"));
        UIManager.Instance.Hide<UIUpgradeGamePopup>();
    }

    public void Signal_OnCloseRelease()
    {
        if (IsAnimating)
        {
            return;
        }
        UIManager.Instance.Hide<UIUpgradeGamePopup>();
    }
}
