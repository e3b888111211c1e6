/*
 * Shows the player profile page. On show, it resets the scroll position, clears the data header
 * and content and refills them from PlayerData, hides the footer and shows the shared background
 * without animation. It also sets the header title and configures the Facebook login button. The
 * button is visible only for a guest-realm player with a network connection, and its description
 * carries the configured bonus. Button handlers ignore taps while the page is animating. The
 * Facebook handler checks the guest-and-connected condition again before it starts a login.
 */
using System;
using DailyDeals;
using UnityEngine;
using UnityEngine.UI;
using LorreLio;
using TorroLor.MUGOlf;


//---------------------------------------------------------------------------------

public class UIUserProfilePage : UIPage {

    [Header("SubComponents")] [SerializeField]
    private UIUserDataContent UserDataContent;
    [SerializeField] private UIUserDataHeader UserDataHeader;
    [SerializeField] private Scrollbar scrollbar;
    public static bool ShowXpCheat = false;

    //Achievements
    [Header("Achievements")]
    public GameObject AchievementsBadgeGo;
    public Text TfAchievementLabel;
    public Text TfTotalAchievementValue;
    public Text TfAchievementsBadgeValue;
    public GameObject BtGoogleAchievementsGo;
    public GameObject BtAchievementsGo;
    public GameObject BtAchievements;

    //Facebook Bt
    [Header("Facebook Bt")]
    public GameObject BtFacebookLogin;
    public Text TfFacebookValue;
    public Text TfFacebookDescr;

    // buttons
    public Button BtBack;
    /// <summary>
    /// Assigned at each show start, so it is null until the page is first shown.
    /// </summary>
    UIManager uiManager;

    //Keep references
    UIHeader uiHeader = null;
    /// <summary>
    /// Fetched lazily on the first hide and reused after that.
    /// </summary>
    UISharedBackground backGround = null;

    //---------------------------------------------------------------------------------
    #region MONOBEHAVIOUR

    private void Reset() {

        // Reset is the Unity editor callback that runs when the component is added or reset. It
        // wires references by hierarchy path, so if an object is renamed, Find returns null and
        // the chained GetComponent call throws.
        BaseOffset = OffsetType.Popup;
            
        //Animation
        Animation = transform.Find("anim").GetComponent<Animation>();
        UserDataContent = transform.Find("anim/content/root/UIUserDataContent").GetComponent<UIUserDataContent>();
        UserDataHeader = transform.Find("anim/content/root/UIUserDataHeader").GetComponent<UIUserDataHeader>();

        //Achievements
        AchievementsBadgeGo = transform.Find("anim/content/root/BtAchievements/AchievementsBadgeGo").gameObject;
        TfAchievementLabel = transform.Find("anim/content/root/BtAchievements/TfAchievementLabel").GetComponent<Text>();
        TfTotalAchievementValue = transform.Find("anim/content/root/BtAchievements/TfAchievementLabel").GetComponent<Text>();
        TfAchievementsBadgeValue = transform.Find("anim/content/root/BtAchievements/AchievementsBadgeGo/TfAchievementsBadgeValue").GetComponent<Text>();
        BtGoogleAchievementsGo = transform.Find("anim/content/root/BtGoogleAchievements").gameObject;
        BtAchievementsGo = transform.Find("anim/content/root/BtAchievements").gameObject;
        BtBack = transform.Find("anim/content/BtBack").GetComponent<Button>();

        //Login With Facebook
        BtFacebookLogin = transform.Find("anim/Footer/btLoginFacebook").gameObject;
        TfFacebookValue = transform.Find("anim/Footer/btLoginFacebook/content/tfValue").GetComponent<Text>();
        TfFacebookDescr = transform.Find("anim/Footer/btLoginFacebook/content/tfDescr").GetComponent<Text>();
    }

    private void Start() {
        bool canShowAchievClassics = false;

        // The flag always ends up true here, so BtAchievements is activated when the Google object
        // is assigned and CenterAchievementsButton is not called.
        canShowAchievClassics = true;

        //Adapt Achievements
        if (BtGoogleAchievementsGo != null) {
            BtAchievements.SetActive(canShowAchievClassics);
        }
        if (canShowAchievClassics == false) {
            CenterAchievementsButton();
        }
    }

    protected override void InvokeShowStart() {
        base.InvokeShowStart();

        // Moves the scrollbar back to the 0 end of its range so every visit starts from the same
        // position.
        scrollbar.value = 0f;
        uiManager = UIManager.Instance;

        BtBack.gameObject.SetActive(true);
        BtBack.interactable = true;

        //Update UI
        UserDataContent.ResetData();
        UserDataHeader.ResetData();

        UserDataContent.FillData(PlayerData.Instance.ActivityDetails);
        UserDataHeader.FillData(PlayerData.Instance.ActivityDetails, PlayerData.Instance.CoreDetails);

        UpdateAchievementsBadge();
        RestoreBtns();

        // The footer is hidden only if it is currently active in the hierarchy.
        if (uiManager.Get<UIFooter>().gameObject.activeInHierarchy == true) {
            uiManager.Hide<UIFooter>();
        }

        // The flag must be set before Show so that the background appears without playing its
        // animation.
        uiManager.Get<UISharedBackground>().SkipAnimation = true;
        uiManager.Show<UISharedBackground>();

        //cache page
        if (uiHeader == null) {
            uiHeader = UIManager.Instance.Get<UIHeader>();
        }

        //setup header
        uiHeader.SetupLayout(UIHeader.Layout.ShowPageName);

        //setup text
        uiHeader.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("profile_title"));

        //-----

        bool btFaceVisible = LoginManager.Instance.PlayerLoginData.realm == golf.create_session.realm_enum.Guest && GolfNetworkManager.Instance.IsConnected();

        //--

        TfFacebookValue.text = LocalizationManager.Instance.GetLocaleString("menu_facebook");

        int coins = ConfigurationManager.Instance.GeneralConfigs.GetIntValue("facebookBonusCash", 0);
        string message = LocalizationManager.Instance.GetLocaleString("menu_login_fb_prize");
        // Each "$" in the localized text becomes the coin count. For example, "Get $ coins" with
        // 500 gives "Get 500 coins".
        message = message.Replace("$", coins.ToString());
        TfFacebookDescr.text = message;

        //-----

        BtFacebookLogin.SetActive(btFaceVisible);
    }

    public override void PlayShowSound() {
        GameAudioManager.Instance.PlaySound("menu_big_panel_open", false);
    }

    /// <summary>
    /// The background is shown before the base hide starts, so it stays in place behind the page as
    /// it animates out.
    /// </summary>
    protected override void InvokeHideStart() {
        if (backGround == null) {
            backGround = UIManager.Instance.Get<UISharedBackground>();
        }
        backGround.SkipAnimation = true;
        UIManager.Instance.Show<UISharedBackground>();

        base.InvokeHideStart();
    }

    protected override void InvokeHideEnd() {
        base.InvokeHideEnd();

        UserDataHeader.OnHide();
    }

    #endregion

    //---------------------------------------------------------------------------------

    public void Signal_OnLoginWithFacebookRelease() {
        // Every Signal handler returns early while the page is animating, which prevents double
        // taps during transitions.
        if (IsAnimating)
            return;

        //Can display fb invite button?
        bool UseFacebookInviteLogin = LoginManager.Instance.PlayerLoginData.realm == golf.create_session.realm_enum.Guest && GolfNetworkManager.Instance.IsConnected();

        // The visibility condition is checked again here because the connection or realm may have
        // changed since the page was shown.
        if (UseFacebookInviteLogin) {

            LoginManager.Instance.LoginWithFacebook();

            // The wait popup covers the UI while the Facebook login started above is in progress.
            UIManager.Instance.Show<UIWaitConnectPopup>();
        }
    }

    public void Signal_OnBallsRelease() {
        if (IsAnimating)
            return;

        // The balls button behaves exactly like the back button.
        Signal_OnBackRelease();
    }

    public void Signal_OnAchievementsGooglePlayRelease() {
        if (IsAnimating)
            return;
    }

    public void Signal_OnAchiRelease() {
        if (IsAnimating)
            return;

        // The back button stays hidden until RestoreBtns runs, which happens on the next show.
        BtBack.gameObject.SetActive(false);
    }

    public void Signal_OnBackRelease(bool forced = false) {
        if (IsAnimating)
            return;

        // Taps are also dropped whenever UIManager reports that input is not valid.
        if (UIManager.IsInputValid == false)
            return;

        OnBackButton();
    }

    public void OnAchivementButtonPressed() {
        GolfSocialPlatformManager.Instance.ShowAchievementsUI();
    }

    private void OnBackButtonAction() {
        Signal_OnBackRelease();
    }

    // --------------------------------------

    private void CenterAchievementsButton() {
        if (BtAchievementsGo == null)
            return;

        RectTransform btRectTransform = BtAchievementsGo.GetComponent<RectTransform>();
        if (btRectTransform != null) {
            Vector2 oldPos = btRectTransform.anchoredPosition;
            // Moves the button to x = 23 in anchored coordinates and keeps its y.
            btRectTransform.anchoredPosition = new Vector2(23f, oldPos.y);
        }
    }

    // ------------------------

    public void UpdateAchievementsBadge() {
    }

    /// <summary>
    /// Called on each show to bring back the back button after Signal_OnAchiRelease has hidden it.
    /// </summary>
    public void RestoreBtns() {
        BtBack.gameObject.SetActive(true);
    }

}
