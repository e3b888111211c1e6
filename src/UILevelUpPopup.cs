/*
 * Shows the level-up reward popup and pays out the reward when the player collects it. SetupReward
 * must be called first. It reads the reward for the new level from the XP progression config,
 * picks either soft or hard currency, and fills the panel through SetupPanel. The collect button,
 * the back button and the close signal all lead to Signal_OnCollectRelease. That method shows the
 * currency feedback animation, credits the wallet and hides the popup after a short delay. The
 * isHardCurrency and levelUpRewardAmount fields carry the choice made in SetupReward through to
 * the payout.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UILevelUpPopup : UIPopup {
    [SerializeField] private Text TfCongrats = null;
    [SerializeField] private Text TfLevelUp = null;
    [SerializeField] private Text TfLevel = null;
    [SerializeField] private Text TfCollectBtn = null;
    [SerializeField] private Text TfRewardLabel = null;
    [SerializeField] private Text TfRewardAmount = null;
    [SerializeField] private Text TfLevelUnlock = null;
    [SerializeField] private Button CollectBtn = null;
    [SerializeField] private GameObject IconHardCurrGO = null;
    [SerializeField] private GameObject IconSoftCurrGO = null;
    [SerializeField] private GameObject RewardContainer = null;


    /// <summary>
    /// Level that was just reached, as passed to SetupReward. It is shown in TfLevel and matched
    /// against each tier's LevelLock.
    /// </summary>
    private int levelUpValue;
    private int levelUpRewardAmount;

    /// <summary>
    /// True only when the soft award is zero or less and the hard award is positive. It selects the
    /// icon, the sound and the wallet to credit.
    /// </summary>
    private bool isHardCurrency;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
    }

    public override void OnBackButton()
    {
        Signal_OnCollectRelease();
    }

    public void SetupReward(int _levelUpValue)
    {
        levelUpValue         = _levelUpValue;
        // The config entry for a level sits at levelUpValue - 1, so reaching level 5 reads entry
        // 4.
        int levelUpReward    = (int)ConfigurationManager.Instance.XpProgressionConfigs.progressDictionary[levelUpValue - 1].SoftCurrencyAward;
        int levelUpRewardHard = ConfigurationManager.Instance.XpProgressionConfigs.progressDictionary[levelUpValue - 1].HardCurrencyAward;
        // Soft currency wins whenever it is positive. For example, soft 0 and hard 10 gives an
        // amount of 10 in hard currency, while soft 0 and hard 0 gives 0 and the popup behaves as
        // a plain "continue".
        levelUpRewardAmount  = levelUpReward > 0 ? levelUpReward : levelUpRewardHard;
        isHardCurrency       = levelUpReward <= 0 && levelUpRewardHard > 0;
        SetupPanel();
    }

    public void Signal_OnCloseRelease() {
        Signal_OnCollectRelease();
    }

    public void Signal_OnCollectRelease()
    {
        // Stops a second payout: the first successful call hides and disables the button. It also
        // blocks a collect before SetupPanel has enabled the button.
        if (!CollectBtn.interactable || !CollectBtn.gameObject.activeSelf)
            return;
        
        if (isHardCurrency) GameAudioManager.Instance.PlaySound("collect_gems");
        else GameAudioManager.Instance.PlaySound("collect_coins");

        CollectBtn.gameObject.SetActive(false);
        CollectBtn.interactable = false;

        UIManager.Instance.Show<UIHeader>();

        if (isHardCurrency) {
            // The balance is read before AddHardCurrency, so the feedback animation can start
            // counting from the old value.
            UIManager.Instance.Show<UICurrencyFeedback>()
                .AddCurrency((int)PlayerData.Instance.CurrenciesData.HardCurrency, levelUpRewardAmount, UICurrency.CurrencyTypes.Hard,
                             IconHardCurrGO.transform.position);
            PlayerData.Instance.CurrenciesData.AddHardCurrency(levelUpRewardAmount);
        }
        else {
            UIManager.Instance.Show<UICurrencyFeedback>()
                .AddCurrency((int)PlayerData.Instance.CurrenciesData.SoftCurrency, levelUpRewardAmount, UICurrency.CurrencyTypes.Soft,
                             IconSoftCurrGO.transform.position);
            PlayerData.Instance.CurrenciesData.AddSoftCurrency(levelUpRewardAmount);
        }

        // Hides the popup after 0.6 s, which leaves time for the collect sound and the feedback
        // animation to begin.
        StartCoroutine(ClosePopupInternalDelayed(.6f));
    }

    private void SetupPanel()
    {
        GameAudioManager.Instance.PlaySound("menu_panel");
        GameAudioManager.Instance.PlaySound("menu_congratulation_panel");

        if (isHardCurrency) {
            IconHardCurrGO.SetActive(true);
            IconSoftCurrGO.SetActive(false);
        }
        else {
            IconSoftCurrGO.SetActive(true);
            IconHardCurrGO.SetActive(false);
        }

        var tiersConfigs = ConfigurationManager.Instance.TiersConfigs;
        var localeDictionary = LocalizationManager.Instance;

        var tfRewardLabelGo = TfRewardLabel.gameObject;
        var tfRewardAmountGo = TfRewardAmount.gameObject;

        RewardContainer.SetActive(true);
        // With a zero reward the label and amount texts are hidden, but the container stays
        // active.
        tfRewardLabelGo.SetActive(levelUpRewardAmount > 0);
        tfRewardAmountGo.SetActive(levelUpRewardAmount > 0);

        TfCongrats.text = localeDictionary.GetLocaleString("levelup_title");
        TfLevelUp.text = localeDictionary.GetLocaleString("levelup_descr");
        TfRewardLabel.text = localeDictionary.GetLocaleString("levelup_reward");
        TfCollectBtn.text = levelUpRewardAmount > 0 ? localeDictionary.GetLocaleString("menu_collect") : localeDictionary.GetLocaleString("menu_continue");
        TfLevel.text = $"{levelUpValue}";

        TierConfig unlockedTier = null;
        // Takes the first tier whose LevelLock equals the new level, in the dictionary's
        // enumeration order. If no tier matches, the unlock panel (the parent of TfLevelUnlock) is
        // hidden.
        foreach (var tier in tiersConfigs.TiersConfigByID)
        {
            TierConfig tierConf = tier.Value;
            if (tierConf.LevelLock.Equals(levelUpValue))
            {
                unlockedTier = tierConf;
                break;
            }
        }

        if (unlockedTier != null)
        {
            var tierName = unlockedTier.DisplayName;
            TfLevelUnlock.text =
                $"{localeDictionary.GetLocaleString("unlock_gameplay_descr")}\n{localeDictionary.GetLocaleString(tierName + "_title")}";
            TfLevelUnlock.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            TfLevelUnlock.transform.parent.gameObject.SetActive(false);
        }

        TfRewardAmount.text = $"{levelUpRewardAmount}";

        // Turns the button back on here, because Signal_OnCollectRelease turned it off during the
        // previous collect.
        CollectBtn.gameObject.SetActive(true);
        CollectBtn.interactable = true;
    }

    private IEnumerator ClosePopupInternalDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        UIManager.Instance.Hide<UILevelUpPopup>();
    }
}
