/*
 * Defines a set of modal popups built on UIPopup; each fills its text fields through
 * LocalizationManager and closes itself by calling UIManager.Instance.Hide with its own type.
 * Several popups stop the shop particle effects in a show hook and restart them in a hide hook, so
 * those two calls must stay paired or the shop particles remain stopped. The feedback popups are
 * configured by the caller through Setup or a static SetupAndShow, which also stores optional
 * callbacks. Most button handlers return early while IsAnimating is true, so clicks during a show
 * or hide transition are ignored. The Facebook reward popup runs a coroutine that grants soft
 * currency and reveals its close and challenge buttons after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DailyDeals;
using DALTETEC.Core;
using TorroLor.MUGOlf;

// -- ---------------------------------------------------------

#region SMALL POPUP

// -- ---------------------------------------------------------
// AD BREAK POPUP
// -- ---------------------------------------------------------

public class UIAdBreakPopup : UIPopup {
    [SerializeField] private Text tfTitle;
    [SerializeField] private CanvasGroup bg;

    /// <summary>
    /// Runs each time the popup starts showing, so the title and background alpha pick up the
    /// current locale and configuration on every show.
    /// </summary>
    protected override void InvokeShowStart() {
        tfTitle.text = LocalizationManager.Instance.GetLocaleString("ad_break");
        // The frame's translucency comes from configuration rather than the prefab, so it can
        // change without editing the scene.
        bg.alpha = ConfigurationManager.Instance.GetAdBreakFrameAlpha();
    }

}

// -- ---------------------------------------------------------
// BOX PRIZE POPUP
// -- ---------------------------------------------------------

public class UIBoxPrizePopup : UIPopup {
    [SerializeField] private Text tfBox;
    [SerializeField] private Image BoxSprite;

    /// <summary>
    /// Builds the label as "1 " followed by a localized box name and picks a sprite name from the
    /// category. For example, BoxCategory.vip gives "1 " plus the chest_vip string and the sprite
    /// "sp_BoxVip". Any category not listed falls to default, which leaves the label as just "1 "
    /// and uses "sp_Close".
    /// </summary>
    public void SetupPopup(BoxCategory cat) {
        string temp = "1 ";
        string spritename;
        switch (cat) {
            case BoxCategory.common:
                spritename = "sp_BoxCommon";
                temp += LocalizationManager.Instance.GetLocaleString("chest_premium");
                break;
            case BoxCategory.timedCommon:
                spritename = "sp_BoxTimedCommon";
                temp += LocalizationManager.Instance.GetLocaleString("timed_bag_timedcommon");
                break;
            case BoxCategory.premium:
                spritename = "sp_BoxPremium";
                temp += LocalizationManager.Instance.GetLocaleString("chest_champion");
                break;
            case BoxCategory.timedPremium:
                spritename = "sp_BoxTimedPremium";
                temp += LocalizationManager.Instance.GetLocaleString("timed_bag_timedpremium");
                break;
            case BoxCategory.vip:
                spritename = "sp_BoxVip";
                temp += LocalizationManager.Instance.GetLocaleString("chest_vip");
                break;
            case BoxCategory.timedVip:
                spritename = "sp_BoxTimedVip";
                temp += LocalizationManager.Instance.GetLocaleString("timed_bag_timedvip");
                break;
            default:
                spritename = "sp_Close";
                break;
        }
        tfBox.text = temp;
        // The sprite is looked up by name, so each name in the switch must match an entry in the
        // SpriteDatabase.
        Sprite spriteBox = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(spritename);
        BoxSprite.sprite = spriteBox;

    }

    /// <summary>
    /// Routes the back action to the same handler as the on-screen button, so both close the popup
    /// the same way.
    /// </summary>
    protected void OnBackButtonAction() {
        Signal_OnBtRelease();
    }

    public void Signal_OnBtRelease() {
        UIManager.Instance.Hide<UIBoxPrizePopup>();
    }

}

// -- ---------------------------------------------------------
// COMING SOON POPUP
// -- ---------------------------------------------------------

public class UIComingSoonPopup : UIPopup {
    [SerializeField] public Text TfTitle;
    [SerializeField] public Text TfDescription;
    [SerializeField] public Text TfContinueLabel;

    //---------------------------------------------------------------------------------

    protected override void InvokeShowStart() {
        base.InvokeShowStart();

        // Shop particles are stopped while this popup is up; InvokeHideEnd restarts them, so the
        // two overrides must stay paired.
        Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, true);

        //Localize
        TfTitle.text = LocalizationManager.Instance.GetLocaleString("coming_soon_title");
        TfDescription.text = LocalizationManager.Instance.GetLocaleString("coming_soon_description");
        TfContinueLabel.text = LocalizationManager.Instance.GetLocaleString("menu_continue");

    }

    /// <summary>
    /// Particles restart only once the hide animation has finished, before the base class completes
    /// its own hide handling.
    /// </summary>
    protected override void InvokeHideEnd() {
        Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);

        base.InvokeHideEnd();
    }

    //---------------------------------------------------------------------------------

    public void OnBtContinueRelease() {
        // Ignoring the press during a transition prevents a second Hide call while the show or
        // hide animation is still running.
        if (IsAnimating)
            return;

        // Close Store
        UIManager.Instance.Hide<UIComingSoonPopup>();
    }
}

// -- ---------------------------------------------------------
// CREDITS
// -- ---------------------------------------------------------

public class UICredits : UIPopup {
    public Text tfCredits;
    public GameObject ScrollerContainer;
    public GameObject Logo;
    public Scrollbar scrollBar;
    public RectTransform scrollerContentRectTransform;
    public Animator anim;

    /// <summary>
    /// Extra height, in RectTransform units, added to the scroller beyond the text's preferred
    /// height.
    /// </summary>
    private float Padding = 600.0f;

    /// <summary>
    /// Builds one rich-text string from the main credits and the special-thanks block, then sizes
    /// the scroll container to fit it.
    /// </summary>
    protected override void InvokeShowStart() {
        base.InvokeShowStart();
        string main = ConfigurationManager.Instance.CreditsConfigs.CraditsMain;
        string special = ConfigurationManager.Instance.CreditsConfigs.CraditsSpecialThanks;

        string paragraphSpacer = "\n\n\n";
        string textSpacer = "\n\n";
        string titleColor = "#FFEB19FF";
        string textColor = "#FFFFFFFF";
        int titleSize = 50;
        int textSize = 32;

        string mainText = string.Empty;
        // An empty section is left out entirely. With main "A" and special empty, the result is
        // "<size=32><color=#FFFFFFFF>A\n\n\n</color></size>" and no special-thanks title appears.
        if (!main.Equals(string.Empty)) {
            mainText += "<size=" + textSize + "><color=" + textColor + ">" + main + paragraphSpacer + "</color></size>";
        }

        string specialText = string.Empty;

        if (!special.Equals(string.Empty)) {

            // The special-thanks section gets a larger localized heading, then its body at text
            // size, each wrapped in its own size and color tags.
            specialText = "<size=" + titleSize + "><color=" + titleColor + ">" + LocalizationManager.Instance.GetLocaleString("credits_category_special_thanks") + textSpacer + "</color></size>";
            specialText += "<size=" + textSize + "><color=" + textColor + ">" + special + paragraphSpacer + "</color></size>";
        }

        string text = mainText + specialText;
        tfCredits.text = text;

        // preferredHeight is read after the text is assigned, so it measures the new content. For
        // example, a preferredHeight of 1400 gives a container height of 1400 + 600 = 2000, while
        // the width is kept.
        float preferredHeight = tfCredits.GetComponent<Text>().preferredHeight;
        RectTransform scrollerRT = ScrollerContainer.GetComponent<RectTransform>();
        scrollerRT.sizeDelta = new Vector2(scrollerRT.sizeDelta.x, preferredHeight + Padding);
        // Resetting the local position makes each opening start from the same place rather than
        // where the previous scroll left it.
        ScrollerContainer.transform.localPosition = Vector3.zero;
    }

    public void Signal_OnBackRelease() {
        UIManager.Instance.Hide<UICredits>();
    }
}




// -- ---------------------------------------------------------
// EXTRA POPUP
// -- ---------------------------------------------------------

public class UIExtraPopup : UIPopup {
    public Text SpinLabel;
    public Text PracticeLabel;
    public Text SpinTimeLeft;
    public Text TfTitle;
    public Text TfSpecialBadge;

    public GameObject SpecialBadgeGo;
    
    private float freeSpinUpdateTextTimer;

    //---------------------------------------------------------------------------------

    protected override void InvokeShowStart() {
        base.InvokeShowStart();

        // Labels are localized on every show, so a locale change between openings is reflected.
        TfTitle.text = LocalizationManager.Instance.GetLocaleString("menu_extra");
        SpinLabel.text = LocalizationManager.Instance.GetLocaleString("spin_title_button");
        PracticeLabel.text = LocalizationManager.Instance.GetLocaleString("menu_practice");        
    }

    protected void OnBackButtonAction() {
        Signal_OnCloseRelease();
    }

    //---------------------------------------------------------------------------------
    // Signals
    //---------------------------------------------------------------------------------

    public void Signal_OnCloseRelease() {
        // Each signal here ignores presses while the popup is animating, so a press cannot start a
        // second hide mid-transition.
        if (IsAnimating)
            return;
        
        UIManager.Instance.Hide<UIExtraPopup>();
    }

    public void Signal_OnSpinAndWinRelease() {
        if (IsAnimating)
            return;

        UIMain mainPage = UIManager.Instance.Get<UIMain>();

        UIManager.Instance.Hide<UIExtraPopup>();
    }

    public void Signal_OnPracticeRelease() {
        if (IsAnimating)
            return;

        UIManager.Instance.Hide<UIExtraPopup>();
    }

    protected override void Update() {
        base.Update();
    }
}

//----------------------------------------- FACEBOOK ---------------------------------

public class UIFacebookInviteLoginPopup : UIPopup {
    public Text tfTitle;
    public Text tfSubTitle;
    public Text tfDescr1;
    public Text tfDescr1b;
    public Text tfDescr2;
    public Text tfDescr3;
    public Text tfDescr4;
    public Text tfBadge;

    public Text tfLoginFacebookBtnLabel;
    public Text tfLoginFacebookDescrBtnLabel;

    /// <summary>
    /// Besides localizing the texts, the show hook records that the invite was seen: the friends
    /// badge flag, the level it was shown at, and the guest session counter.
    /// </summary>
    protected override void InvokeShowStart() {
        base.InvokeShowStart();

        Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, true);

        //Localize

        tfTitle.text = LocalizationManager.Instance.GetLocaleString("fb_login_invite_title");
        tfSubTitle.text = LocalizationManager.Instance.GetLocaleString("fb_login_invite_subtitle");
        tfDescr1.text = LocalizationManager.Instance.GetLocaleString("fb_login_invite_descr1");
        tfDescr1b.text = LocalizationManager.Instance.GetLocaleString("fb_login_invite_descr1b");
        tfDescr2.text = LocalizationManager.Instance.GetLocaleString("fb_login_invite_descr2");
        tfDescr3.text = LocalizationManager.Instance.GetLocaleString("fb_login_invite_descr3");
        tfDescr4.text = LocalizationManager.Instance.GetLocaleString("fb_login_invite_descr4");
        tfBadge.text = LocalizationManager.Instance.GetLocaleString("fb_login_upgrade");

        tfLoginFacebookBtnLabel.text = LocalizationManager.Instance.GetLocaleString("menu_facebook");

        // The prize amount comes from configuration, defaulting to 0, and replaces every "$" in
        // the localized message. For example, a value of 500 turns "$" into "500".
        int coins = ConfigurationManager.Instance.GeneralConfigs.GetIntValue("facebookBonusCash", 0);
        string message = LocalizationManager.Instance.GetLocaleString("menu_login_fb_prize");
        message = message.Replace("$", coins.ToString());
        tfLoginFacebookDescrBtnLabel.text = message;

        // Stores 1 under the key held by UIFriendsBadge.showed, marking the friends badge as
        // already shown.
        PlayerPrefs.SetInt(UIFriendsBadge.showed, 1);

        UIManager.Instance.Show<UIFooter>();

        //We register here that the player has already seen this popup for his level. 
        FacebookInviteLogin.Instance.SetFacebookInviteLoginAlreadyShown(PlayerData.Instance.ActivityDetails.Level);

        // Copies the current guest session counter (0 if unset) so the session in which the badge
        // was last shown is known.
        PlayerPrefs.SetInt("LastSessionWhenBadgeWasShowed", PlayerPrefs.GetInt("GuestSessionCounter", 0));
    }

    protected override void InvokeHideStart() {
        base.InvokeHideStart();

        Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);
    }

    /// <summary>
    /// OnEnable and OnDisable touch the shop particles only when the shop page is active; they run
    /// alongside the show and hide hooks, which stop and restart the particles unconditionally.
    /// </summary>
    private void OnEnable() {
        if (UIManager.Instance.Get<UIShopPage>().isActiveAndEnabled) {
            Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, true);
        }
    }

    private void OnDisable() {
        if (UIManager.Instance.Get<UIShopPage>().isActiveAndEnabled) {
            Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);
        }
    }

    //---------------------------------------------------------------------------------

    public void Signal_OnCloseRelease() {
        if (IsAnimating)
            return;
        
        // Analytics is called only when its instance exists here.
        if (GolfAnalytics.Instance != null) {
            GolfAnalytics.Instance.OnLoginIncentivizationDismiss();
        }

        GameAudioManager.Instance.PlaySound("click");

        ClosePopupInternal();
    }

    public void Signal_OnLoginWithFacebookRelease() {
        if (IsAnimating)
            return;

        if (GolfAnalytics.Instance != null) {
            GolfAnalytics.Instance.OnLoginIncentivizationClick();
        }


        //Can display fb invite button?
        bool UseFacebookInviteLogin = LoginManager.Instance.PlayerLoginData.realm == golf.create_session.realm_enum.Guest && GolfNetworkManager.Instance.IsConnected();

        if (UseFacebookInviteLogin) {
            
            LoginManager.Instance.LoginWithFacebook();

            // The wait popup is shown after the login starts, so the player sees a connecting
            // state while this popup closes.
            UIManager.Instance.Show<UIWaitConnectPopup>();
        }

        ClosePopupInternal();

    }

    /// <summary>
    /// Shared close path for both buttons: it hides the popup and reports the close to analytics.
    /// </summary>
    private void ClosePopupInternal() {
        UIManager.Instance.Hide<UIFacebookInviteLoginPopup>();
        GolfAnalytics.Instance.OnLoginPopupClosed();
    }

}


public class UIFacebookInviteRewardPopup : UIPopup {

    public Text TfDescr;
    public Text TfAmount;

    public Image IconProduct;
    public Button CollectBtn;
    public Button ChallengeBtn;
    public Text TfChallenge;
    public Button CloseBtn;

    public GameObject CollectFxPlaceholder;
    public ParticleSystem collectFxPrefab;

    /// <summary>
    /// Set when the challenge button is first pressed, so ChallengeCoroutine starts at most once
    /// per show.
    /// </summary>
    private bool challengeReleased;
    /// <summary>
    /// Becomes true only at the end of CollectCoroutine; the back handler uses it to tell whether
    /// the reward has been granted.
    /// </summary>
    private bool collected;
    /// <summary>
    /// Cached at show time, so CollectCoroutine grants the amount that was displayed.
    /// </summary>
    private int rewardAmount;

    private ParticleSystem collectFxParticleSystem;

    //---------------------------------------------------------------------------------

    protected override void InvokeShowStart() {
        base.InvokeShowStart();

        rewardAmount = PlayerData.Instance.FacebookReferralPrize.TotalReward;

        var rewardInfos = PlayerData.Instance.FacebookReferralPrize.RewardInfos;

        string friendsText = FacebookInvitePrizeMessageBuilder.Build(rewardInfos);
        TfDescr.text = friendsText;

        // Uses the plural challenge text when more than one friend contributed to the reward, and
        // the singular text otherwise.
        TfChallenge.text = rewardInfos.Count > 1 ? LocalizationManager.Instance.GetLocaleString("friends_invite_reward_multiple_challenge") : LocalizationManager.Instance.GetLocaleString("friends_invite_reward_single_challenge");

        // The icon is rebuilt on every show; removing the old child keeps icons from stacking
        // across repeated openings. Only the first child is removed.
        if (IconProduct.transform.childCount > 0) {
            DestroyImmediate(IconProduct.transform.GetChild(0).gameObject);
        }

        TfAmount.text = StringUtils.FormatGroupSeparator(rewardAmount) + " " + LocalizationManager.Instance.GetLocaleString("menu_coins");

        var go = new GameObject();
        go.transform.SetParent(IconProduct.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        var spriteBox = go.AddComponent<Image>();
        spriteBox.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_SoftCurrency_3");

        // Each show starts with only the collect button visible; close and challenge appear after
        // collecting.
        CollectBtn.gameObject.SetActive(true);
        ChallengeBtn.gameObject.SetActive(false);
        CloseBtn.gameObject.SetActive(false);

        challengeReleased = false;
        collected = false;
    }

    protected override void InvokeHideEnd() {
        base.InvokeHideEnd();
    }

    //---------------------------------------------------------------------------------
    // Handle Back Button
    //---------------------------------------------------------------------------------

    public override void OnBackButton() {
        Signal_OnBackRelease();
    }

    //---------------------------------------------------------------------------------
    // SIGNALS
    //---------------------------------------------------------------------------------

    public void Signal_OnBackRelease() {
        if (IsAnimating)
            return;

        if (CollectBtn.gameObject.activeInHierarchy) {
            Signal_OnCollectRelease();
        }

        if (!collected) {
            return;
        }

        if (CloseBtn.gameObject.activeInHierarchy) {
            Signal_OnCloseRelease();
        }

    }

    public void Signal_OnCloseRelease() {
        if (IsAnimating)
            return;

        GameAudioManager.Instance.PlaySound("click");
        UIManager.Instance.Hide<UIFacebookInviteRewardPopup>();
    }

    /// <summary>
    /// CollectCoroutine hides the collect button before its first yield, which runs inside
    /// StartCoroutine, so the button cannot be pressed twice.
    /// </summary>
    public void Signal_OnCollectRelease() {
        if (IsAnimating)
            return;

        GameAudioManager.Instance.PlaySound("collect_gems");
        StartCoroutine(CollectCoroutine());
    }

    public void Signal_OnChallengeRelease() {
        if (IsAnimating)
            return;

        if (challengeReleased)
            return;

        challengeReleased = true;

        GameAudioManager.Instance.PlaySound("click");

        // Disabling the button together with the challengeReleased flag blocks repeat presses
        // before the coroutine runs.
        ChallengeBtn.interactable = false;
        StartCoroutine(ChallengeCoroutine());

    }

    //---------------------------------------------------------------------------------
    // Collect Action
    //---------------------------------------------------------------------------------

    private IEnumerator CollectCoroutine() {

        //hide buttons
        CollectBtn.gameObject.SetActive(false);

        //create particles
        if ((collectFxParticleSystem == null) && (collectFxPrefab != null)) {
            collectFxParticleSystem = Instantiate(collectFxPrefab);
            collectFxParticleSystem.transform.SetParent(CollectFxPlaceholder.transform);
            collectFxParticleSystem.transform.localPosition = Vector3.zero;
            collectFxParticleSystem.transform.localRotation = Quaternion.identity;
        }

        //activate particles
        if (collectFxParticleSystem != null) {
            collectFxParticleSystem.Play();
        }

        //soft
        int preAmount = (int)PlayerData.Instance.CurrenciesData.SoftCurrency;

        PlayerData.Instance.CurrenciesData.AddSoftCurrency(rewardAmount);

        UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(preAmount, rewardAmount, UICurrency.CurrencyTypes.Soft, IconProduct.transform.position);

        //wait for particles
        yield return new WaitForSeconds(0.8f);

        //show close
        CloseBtn.gameObject.SetActive(true);
        ChallengeBtn.gameObject.SetActive(true);
        ChallengeBtn.interactable = true;

        // collected turns true one frame after the buttons are shown, so a back press in that
        // frame does not close the popup.
        yield return null;

        collected = true;

    }

    /// <summary>
    /// Shows the room page before hiding this popup, so the room page is in place by the time the
    /// popup closes.
    /// </summary>
    private IEnumerator ChallengeCoroutine() {
        UIManager.Instance.Show<UIRoomPage>();
        UIManager.Instance.Hide<UIFacebookInviteRewardPopup>();

        yield return null;
    }

}

// -- ---------------------------------------------------------
// FEEDBACK BUTTONS POPUP
// -- ---------------------------------------------------------
public class UIFeedbackButtonsPopup : UIPopup {
    [SerializeField]
    private Text TfDescription;
    [SerializeField]
    private Text TfYesButtonLabel;
    [SerializeField]
    private Text TfNoButtonLabel;

    private Action yesCallback;
    private Action noCallback;

    private bool useYesOnBackButton;

    /// <summary>
    /// Holds the instance returned by the last SetupAndShow call; the static method configures it
    /// after showing it.
    /// </summary>
    private static UIFeedbackButtonsPopup reference;

    #region standard methods

    /// <summary>
    /// Shows the popup first, then fills its three labels from localization keys and stores the
    /// callbacks. A null noCallback makes No simply close the popup.
    /// </summary>
    public static void SetupAndShow(string descriptionTag, string yesBtnTag, string noBtnTag, Action yesCallback, Action noCallback = null, bool useYesOnBackButton = false) {
        reference = UIManager.Instance.Show<UIFeedbackButtonsPopup>();

        reference.TfDescription.text = LocalizationManager.Instance.GetLocaleString(descriptionTag);
        reference.TfYesButtonLabel.text = LocalizationManager.Instance.GetLocaleString(yesBtnTag);
        reference.TfNoButtonLabel.text = LocalizationManager.Instance.GetLocaleString(noBtnTag);

        reference.yesCallback = yesCallback;
        reference.noCallback = noCallback;

        reference.useYesOnBackButton = useYesOnBackButton;
    }

    #endregion

    /// <summary>
    /// The back button acts as Yes or No depending on the flag passed to SetupAndShow, and the
    /// chosen callback runs as if that button were pressed.
    /// </summary>
    public override void OnBackButton() {
        if (useYesOnBackButton) {
            OnBtYesRelease();
        } else {
            OnBtNoRelease();
        }
    }

    #region SIGNALS

    public void OnBtYesRelease() {
        if (IsAnimating)
            return;

        // The callback runs before Hide is called, so anything it shows opens while this popup is
        // still visible.
        if (yesCallback != null) {
            yesCallback();
        }

        UIManager.Instance.Hide<UIFeedbackButtonsPopup>();
    }

    public void OnBtNoRelease() {
        if (IsAnimating)
            return;

        if (noCallback != null) {
            noCallback();
        }

        UIManager.Instance.Hide<UIFeedbackButtonsPopup>();
    }

    #endregion
}

// -- ---------------------------------------------------------
// FEEDBACK MESSAGE
// -- ---------------------------------------------------------
public class UIFeedbackMessage : UIPopup {
    public Text tfFeedback;
    private string feedback;

    #region standard methods

    protected override void Awake() {
        base.Awake();

        // BaseOffset is assigned in Awake, so it is already set before any show.
        BaseOffset = OffsetType.SpecialNotice;
    }
    protected override void InvokeShowStart() {
        base.InvokeShowStart();

        // The text is copied from the stored field, so Setup must be called before the popup is
        // shown for the message to appear.
        tfFeedback.text = feedback;

        Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, true);
    }

    protected override void InvokeHideEnd() {
        base.InvokeHideEnd();

        Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);
    }
    #endregion

    /// <summary>
    /// With toLocalize true, feedBackMessage is treated as a localization key; otherwise it is
    /// shown as given.
    /// </summary>
    public void Setup(string feedBackMessage, bool toLocalize = false) {
        if (toLocalize == true) {
            feedback = LocalizationManager.Instance.GetLocaleString(feedBackMessage);
        } else {
            feedback = feedBackMessage;
        }
    }

    #region signals

    public void Signal_OnCloseRelease() {
        GameAudioManager.Instance.PlaySound("click");

        UIManager.Instance.Hide<UIFeedbackMessage>();
    }

    #endregion
}
#endregion

#region BIG POPUP


// -- ---------------------------------------------------------
// FEEDBACK POPUP
// -- ---------------------------------------------------------

public class UIFeedbackPopup : UIPopup {
    public Text TfTitle;
    public Text TfDescription;
    public Text TfContinueLabel;

    private Action onContinueCallback;

    #region standard methods

    /// <summary>
    /// The callback fires when any hide finishes, not only after Continue. It is kept after
    /// running, so it fires again on the next hide unless Setup replaces it.
    /// </summary>
    protected override void InvokeHideEnd() {
        if (onContinueCallback != null) {
            onContinueCallback();
        }

        base.InvokeHideEnd();
    }

    #endregion

    #region public methods

    /// <summary>
    /// The three tags are localization keys resolved straight into the labels, so Setup can be
    /// called before or after showing; passing no callback clears any earlier one.
    /// </summary>
    public void Setup(string titleTag, string descriptionTag, string buttonTag, Action continueCallback = null) {
        TfTitle.text = LocalizationManager.Instance.GetLocaleString(titleTag);
        TfDescription.text = LocalizationManager.Instance.GetLocaleString(descriptionTag);
        TfContinueLabel.text = LocalizationManager.Instance.GetLocaleString(buttonTag);

        onContinueCallback = continueCallback;
    }

    #endregion


    #region signals

    /// <summary>
    /// Only hides the popup; the stored callback runs later from InvokeHideEnd.
    /// </summary>
    public void OnBtContinueRelease() {
        UIManager.Instance.Hide<UIFeedbackPopup>();
    }

    #endregion

}
#endregion
