using UnityEngine;
using UnityEngine.UI;
using ElmeMex.CompanyInfo;

/// <summary>
/// The options page opened from the header (without the footer; back returns to the page it came from): sound and
/// music switches, language, credits.
/// </summary>
public class UIOptionsPage : UIPage
{
    [SerializeField] private Text tfSoundLabel;
    [SerializeField] private Text tfMusicLabel;
    [SerializeField] private Text tfLanguageLabel;
    [SerializeField] private Text tfCreditsLabel;
    [SerializeField] private UIToggleGameObjectSwapper soundToggle;
    [SerializeField] private UIToggleGameObjectSwapper musicToggle;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        LocalizationManager localization = LocalizationManager.Instance;
        UIHeader header = UIManager.Instance.Show<UIHeader>();
        header.SetupLayout(UIHeader.Layout.ShowPageName);
        header.SetPageDescriptionText(localization.GetLocaleString("menu_options"));
        UIManager.Instance.Hide<UIFooter>();

        SetupTexts();
        LocalizationManager.changeLanguageDelegate -= SetupTexts;
        LocalizationManager.changeLanguageDelegate += SetupTexts;
        soundToggle.SetToggle(GameAudioManager.Instance.SoundsEnabled);
        musicToggle.SetToggle(GameAudioManager.Instance.MusicEnabled);
    }

    private void SetupTexts()
    {
        LocalizationManager localization = LocalizationManager.Instance;
        tfSoundLabel.text = localization.GetLocaleString("options_sound");
        tfMusicLabel.text = localization.GetLocaleString("options_music");
        tfLanguageLabel.text = localization.GetLocaleString("options_language");
        tfCreditsLabel.text = localization.GetLocaleString("options_credits");
    }

    public void Signal_OnSoundRelease()
    {
        soundToggle.OnToggleClick();
        GameAudioManager.Instance.SoundsEnabled = soundToggle.IsOn;
    }

    public void Signal_OnMusicRelease()
    {
        musicToggle.OnToggleClick();
        GameAudioManager.Instance.MusicEnabled = musicToggle.IsOn;
    }

    public void Signal_OnLanguageRelease()
    {
        UIManager.Instance.Show<UILanguagePanel>();
    }

    public void Signal_OnCreditsRelease()
    {
        UIManager.Instance.Show<UICredits>();
    }

    public void Signal_OnBackRelease()
    {
        OnBackButton();
    }

    public void Signal_OnSupportRelease()
    {
        CompanyInfoManager.Instance.DisplayCustomerSupportPage();
    }

    public void Signal_OnPrivacyRelease()
    {
        CompanyInfoManager.Instance.DisplayPrivacyPolicy();
    }

    public void Signal_OnTermsRelease()
    {
        CompanyInfoManager.Instance.DisplayTermsAndConditions();
    }

    public void Signal_OnMoreGamesRelease()
    {
        CompanyInfoManager.Instance.DisplayMoreGamesPage();
    }
}
