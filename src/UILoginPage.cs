/*
 * Sets up the login screen each time it is shown and sends the button presses on to LoginManager.
 * On show it fetches and caches the shared background, shows it without animation, fills the
 * labels with localized text and hides the header and footer. If the network popup is open it
 * hides the login controls. Each handler returns early while inputEnabled is false.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoginPage : UIPage 
{
	public Text tfLoginInvite;
	public Text tfLoginFacebookLabel;
	public Text tfPlayAsGuestLabel;
    public Text tfPracticeOfflineLabel;

    public Button LoginFacebookButton;
    public Button PlayAsGuestButton;
    public Button PracticeOfflineButton;

    private UIManager uiManager;
    private UISharedBackground backGround;

    /// <summary>
    /// Read by every button handler and reset to true on each show.
    /// </summary>
    private bool inputEnabled = true;

    protected override void InvokeShowStart ()
    {
        base.InvokeShowStart();

        uiManager = UIManager.Instance;

        UINetworkPopup networkPopup = uiManager.Get<UINetworkPopup>();

        // The background is looked up only on the first show and reused after that.
        if (backGround == null)
        {
            backGround = UIManager.Instance.Get<UISharedBackground>();
        }

        backGround.SkipAnimation = true;
        UIManager.Instance.Show<UISharedBackground>();

        inputEnabled = true;

        // True only when the popup exists, is active and the static banned flag is false. In that
        // case the invite and both login buttons are hidden.
        bool isNetworkPopupEnabled = networkPopup != null && networkPopup.gameObject.activeSelf && !UINetworkPopup.banned;

        tfLoginInvite.text = LocalizationManager.Instance.GetLocaleString("login_title");
        tfLoginFacebookLabel.text = LocalizationManager.Instance.GetLocaleString("login_facebook");
        tfPlayAsGuestLabel.text = LocalizationManager.Instance.GetLocaleString("login_play_as_guest");

        tfLoginInvite.gameObject.SetActive(!isNetworkPopupEnabled);
        LoginFacebookButton.gameObject.SetActive(!isNetworkPopupEnabled);
        PlayAsGuestButton.gameObject.SetActive(!isNetworkPopupEnabled);
        // Stays hidden whatever the popup state is.
        PracticeOfflineButton.gameObject.SetActive(false);

        uiManager.Hide<UIHeader>();
        uiManager.Hide<UIFooter>();
    }

    public override void PlayHideSound() { }

    public void OnBtFacebookLoginRelease()
    {
        if (!inputEnabled)
            return;

        LoginManager.Instance.LoginWithFacebook();
    }

    public void OnBtGuestLoginRelease()
    {
        if (!inputEnabled)
            return;

        LoginManager.Instance.LoginAsGuest();
    }

    public void OnBtOfflineRelease()
    {
        if (!inputEnabled)
            return;
    }
}
