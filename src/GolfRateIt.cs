using System;
using UnityEngine;
using ElmeMex.Rate.Implementations;
using ElmeMex.Rate.ManagerDelegate;
using ElmeMex.Rate.Settings;
using TorroLor.MUGOlf;

/// <summary>
/// The game's rate-it popup: the rate service counts sessions, active time and positive experiences (games
/// played) with the configured limits, and on the main page the popup is asked for when they are met.
/// </summary>
public class GolfRateIt : MonoBehaviour, RateManagerDeleagate
{
    public static GolfRateIt Instance { get; private set; }

    [SerializeField] public float secondsAfterOtherPopup = 2f;

    private RateImplementation implementation;
    private float lastOtherPopupTime = float.MinValue;
    private bool isEnabled;
    private bool isShowingPopup;
    private bool usesNativePopup;

    public bool IsShowingNativePopup
    {
        get { return isShowingPopup && usesNativePopup; }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void OnSessionState(bool rateItEnabled)
    {
        isEnabled = rateItEnabled && ConfigurationManager.Instance.GetRateIsEnabled();
        if (implementation == null && isEnabled)
        {
            implementation = gameObject.AddComponent<CApiRateImplementation>();
            implementation.StartWithDelegate(this);
        }
        if (implementation != null)
        {
            if (isEnabled) implementation.Enable();
            else implementation.Disable();
        }
    }

    public void OnNewGameStarted()
    {
        if (implementation != null)
        {
            implementation.ExperienceCompleted();
        }
    }

    public void ShowPopupOnConditions()
    {
        bool otherPopupJustShown = Time.realtimeSinceStartup - lastOtherPopupTime < secondsAfterOtherPopup;
        if (implementation != null && isEnabled && !isShowingPopup && !otherPopupJustShown && implementation.CanShowRatePopup())
        {
            implementation.ShowRatePopup();
        }
    }

    public void OnMainPagePopupShown()
    {
        lastOtherPopupTime = Time.realtimeSinceStartup;
    }

    public RateSettings GetSettings()
    {
        ConfigurationManager config = ConfigurationManager.Instance;
        bool intermediatePopup = Application.platform == RuntimePlatform.IPhonePlayer
            ? config.GetRateIntermediatePopupIsEnabledIos()
            : config.GetRateIntermediatePopupIsEnabledAndroid();
        usesNativePopup = !intermediatePopup;

        RateSettings settings = new RateSettings
        {
            WillUseNativePopup = usesNativePopup,
            ShouldUseIOSNativePopup = Application.platform == RuntimePlatform.IPhonePlayer,
            QuestionLimitPerVersion = config.GetRateMaxPopupsPerVersion(),
            MinimumActiveTimePerSession = config.GetRateMinConnectionTimeSeconds(),
            MinimumSessionStarts = config.GetRateNumMinimumSessionStarts(),
            MinimumDaysInterval = config.GetRateDaysIntervalBeforeAskingAgain(),
            MinimumPositiveExperiences = config.GetRateMinGamesWonSinceLastPopup()
        };
        settings.Texts.Title = LocalizationManager.Instance.GetLocaleString("rate_title");
        settings.Texts.Message = LocalizationManager.Instance.GetLocaleString("rate_description");
        settings.Texts.LaterButton = LocalizationManager.Instance.GetLocaleString("rate_later");
        settings.Texts.OkButton = LocalizationManager.Instance.GetLocaleString("rate_ok");
        return settings;
    }

    public void ShowRatePopupBehaviour(Action rateBehaviour, Action cancelBehaviour)
    {
        RateSettings.RateTexts texts = GetSettings().Texts;
        UIUserRatePopup.SetupAndShow(texts.Message, texts.OkButton, texts.LaterButton, rateBehaviour, cancelBehaviour, true);
    }

    public void PopupWillAppearBehaviour() { isShowingPopup = true; }
    public void PopupDidAppearBehaviour() { isShowingPopup = true; }
    public void PopupWillDisappearBehaviour() { }
    public void PopupDidDisappearBehaviour() { isShowingPopup = false; }

    public void OnPopupAppears() { isShowingPopup = true; }
    public void OnPopupAppeared() { isShowingPopup = true; }
    public void OnPopupDisappears() { }
    public void OnPopupDisappeared() { isShowingPopup = false; }
}
