/*
 * Runs the main menu page. Each time it is shown, it caches the UI and game managers and shows the
 * header and footer. It then fills the localized texts, picks the one- or two-button gift layout
 * from a config test value, sets up the child widgets and subscribes to gift refresh requests; it
 * drops that subscription when hiding ends. Button handlers use the cached managers to pick a
 * gameplay type and open the tiers page, to start or leave games, or to open popups. The lucky
 * shot button works through a static flag that is set on click and cleared by
 * OnLuckyShotUpdateResponse, which then starts the lucky shot game.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorroLor.MUGOlf
{
    public class UIMain : UIPage, GolfGifts.UiRefreshRequestListener
    {
        public UIUserElement UIUserElement;
        public UIBoxesBar boxesBar;
        public UIFreeCoinsButton FreeCoinsButton;

        [SerializeField]
        private Text TfStandardButton;
        [SerializeField]
        private Text TfRushButton;
        [SerializeField]
        private Text TfExtraButton;
        [SerializeField]
        private Text TfGiftButton;
        [SerializeField]
        private GameObject GiftCounterGo;
        [SerializeField]
        private Text TfGiftCounter;
        [SerializeField]
        private UILuckyShotButton btLuckyShot;
        /// <summary>
        /// Read-only access to the serialized lucky shot button, which UpdatePageAfterPromoPurchase
        /// uses to refresh it.
        /// </summary>
        public UILuckyShotButton LuckyShotButton
        {
            get
            {
                return this.btLuckyShot;
            }
        }
        [SerializeField]
        private GameObject singleButtonContainer;
        [SerializeField]
        private GameObject doubleButtonContainer;
        [SerializeField]
        private GameObject GiftSmallButtonCounterGo;
        [SerializeField]
        private Text TfGiftSmallButton;
        [SerializeField]
        private Text TfGiftSmallButtonCounter;
        [SerializeField]
        private Button btnTest;

        /// <summary>
        /// These three are cached in InvokeShowStart, and the click handlers below read them, so
        /// the handlers assume the page has been shown at least once.
        /// </summary>
        private UIManager uiManager;
        private UIHeader uiHeader;
        private UIFooter uiFooter;
        private GameManager gameManager;



        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, so the rect
        /// transform reference is filled in without manual wiring.
        /// </summary>
        private void Reset()
        {
            MyRectTransform = GetComponent<RectTransform>();
        }

        #region BaseClass
        protected override void InvokeShowStart()
        {
            Offset = (int)BaseOffset - 6;

            Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);

            GameManager.Instance.Elements3DRef.OnGameMenuEnter();
            // The listener is registered here and removed in InvokeHideEnd, so gift counters
            // refresh only while the page is visible; UpdateGiftsUI runs once now to catch up on
            // changes made while the page was hidden.
            GolfGifts.Instance.UiRefreshRequestEvents.AddListener(this);
            UpdateGiftsUI();

            uiManager = UIManager.Instance;
            uiManager.Hide<UISharedBackground>();
            uiManager.UIBackgroundCamera.enabled = true;
            uiHeader = uiManager.Show<UIHeader>();
            uiFooter = uiManager.Show<UIFooter>();
            SetupTexts();
            setupForShopAbtest();
            gameManager = GameManager.Instance;
            this.UIUserElement.Initialize();
            this.FreeCoinsButton.SetupFreeCoins();
            this.boxesBar.Setup(false);
            uiFooter.SelectButton(FooterButtonIds.HOME);
            uiHeader.UpdateCurrency();
            uiHeader.SetupLayout(UIHeader.Layout.AllButtons);
            TimedBoxTutorial.OnMainEntered();
            this.btLuckyShot.OnShow();
            base.InvokeShowStart();
            InputProvider.Instance.enabled = true;
        }

        private void SetupTexts()
        {
            LocalizationManager localizationManager = LocalizationManager.Instance;
            this.TfStandardButton.text = localizationManager.GetLocaleString("menu_classic");
            this.TfRushButton.text = localizationManager.GetLocaleString("menu_rush");
            this.TfExtraButton.text = localizationManager.GetLocaleString("lucky_shot");
            this.TfGiftButton.text = localizationManager.GetLocaleString("menu_gifts");
            this.TfGiftSmallButton.text = localizationManager.GetLocaleString("menu_gifts");
        }

        private void setupForShopAbtest()
        {
            // The first three layouts all show the double-button container, and only
            // OneBigGiftButtonWithBaloon switches to the single gift button. Any other value
            // leaves both containers as they were.
            switch (ConfigurationManager.Instance.GeneralConfigs.GetMainPageShopRevampTypeForAbTest())
            {
                case GeneralConfigHandler.MainPageShopRevampTypes.Default:
                    doubleButtonContainer.SetActive(true);
                    singleButtonContainer.SetActive(false);
                    break;
                case GeneralConfigHandler.MainPageShopRevampTypes.TwoButtonsWithBaloon:
                    doubleButtonContainer.SetActive(true);
                    singleButtonContainer.SetActive(false);
                    break;
                case GeneralConfigHandler.MainPageShopRevampTypes.TwoButtonsNoBaloon:
                    doubleButtonContainer.SetActive(true);
                    singleButtonContainer.SetActive(false);
                    break;
                case GeneralConfigHandler.MainPageShopRevampTypes.OneBigGiftButtonWithBaloon:
                    doubleButtonContainer.SetActive(false);
                    singleButtonContainer.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        private void OnPlayerAvatarReceived()
        {
            this.UIUserElement.Initialize();
        }

        private void OnUserInfoReceived()
        {
            this.UIUserElement.Initialize();
        }

        protected override void InvokeShowEnd()
        {
            base.InvokeShowEnd();
        }

        protected override void InvokeHideEnd()
        {
            this.boxesBar.OnClose();
            GameManager.Instance.Elements3DRef.OnMenuExit();
            base.InvokeHideEnd();
            GolfGifts.Instance.UiRefreshRequestEvents.RemoveListener(this);
        }

        public override void OnBackButton()
        {
            GolfBackButton.Instance.QuitGame();
        }

        /// <summary>
        /// uiFooter is set only once the page has been shown, so a language change before that does
        /// nothing; the first show sets up the texts anyway.
        /// </summary>
        public void OnChangeLanguage()
        {
            if (uiFooter != null)
            {
                SetupTexts();
                uiFooter.SetupTexts();
                this.FreeCoinsButton.SetupFreeCoins();
                this.boxesBar.Setup(true);
            }
        }

        public void OnPlayClick()
        {
            gameManager.StartGame();
        }

        /// <summary>
        /// Both mode handlers store the gameplay type on the game manager before opening the tiers
        /// page, so the type is already set when that page opens.
        /// </summary>
        public void OnPlayClickRush()
        {
            gameManager.SelectedGameplayType = GameManager.GameplayTypes.rush;
            uiManager.Show<UITiersPage>();
        }

        public void OnPlayClickStandard()
        {
            gameManager.SelectedGameplayType = GameManager.GameplayTypes.standard;
            uiManager.Show<UITiersPage>();
        }

        public void OnMatchmakingCancel()
        {
            gameManager.LeaveMatch();
        }

        public void OnQuitClick()
        {
            gameManager.QuitGame(showQuitFeedback: false);
        }
        #endregion

        #region Button Events
        public void Signal_OnExtraRelease()
        {
            UIManager.Instance.Show<UIExtraPopup>();
        }

        public void OnBtLeaderboardRelease()
        {
            uiManager.Show<UIComingSoonPopup>();
        }

        /// <summary>
        /// The static IsClicked flag blocks repeat taps while the update request is pending. Shop
        /// particles stop and an input-blocking popup is shown before OnLuckyShot.UpdateRequest is
        /// sent.
        /// </summary>
        public void OnBtLuckyShotRelease()
        {
            if (!UILuckyShotButton.IsClicked)
            {
                Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, true);
                UILuckyShotButton.IsClicked = true;
                uiManager.Show<UIInputBlockingPopup>();
                OnLuckyShot.UpdateRequest();
            }
        }

        /// <summary>
        /// Call on LuckyShot Update response, start the LuckyShot game if needed.
        /// </summary>
        public static void OnLuckyShotUpdateResponse()
        {
            // Only a response that follows a tap starts the game; when the flag is unset, for
            // example on a second response, nothing happens.
            if (UILuckyShotButton.IsClicked)
            {
                UILuckyShotButton.IsClicked = false;
                LuckyShotManager.Instance.StartGameLuckyShot();
            }
        }
        #endregion


        public void OnBtGiftingRelease()
        {
            // Players not logged in through the Facebook realm get the invite-login popup instead
            // of the social page.
            bool realmIsFacebookGolf = LoginManager.Instance.PlayerLoginData.realm == golf.create_session.realm_enum.Facebook;
            if (!realmIsFacebookGolf)
            {
                UIManager.Instance.Show<UIFacebookInviteLoginPopup>();
                return;
            }
            // The tab is set as a static before the page is shown, so the social page opens on the
            // inbox.
            UISocialPage.SocialTab = UISocialPage.SocialTabs.Inbox;
            UIManager.Instance.Show<UISocialPage>().ToggleBackButton(false);
        }

        public void OnTESTCLICK()
        {
            // Handlers for btnTest: each plays a 5000 currency feedback starting from the test
            // button's position, soft currency here and hard currency in OnTESTCLICK2.
            UICurrencyFeedback currencyFeedback = UIManager.Instance.Show<UICurrencyFeedback>();
            currencyFeedback.AddCurrency(5000, 80, UICurrency.CurrencyTypes.Soft, btnTest.transform.position, false);
        }

        public void OnTESTCLICK2()
        {
            UICurrencyFeedback currencyFeedback = UIManager.Instance.Show<UICurrencyFeedback>();
            currencyFeedback.AddCurrency(5000, 80, UICurrency.CurrencyTypes.Hard, btnTest.transform.position, false);
        }

        /// <summary>
        /// Explicit interface implementation, called by GolfGifts for each refresh request while
        /// this page is registered.
        /// </summary>
        void GolfGifts.UiRefreshRequestListener.OnUiRefreshRequested()
        {
            UpdateGiftsUI();
        }

        private void UpdateGiftsUI()
        {
            // Adds received gifts, fulfillable requests and fulfillable suggested requests, or
            // uses 0 when not logged in; for example, 2 gifts, 1 request and 0 suggestions give 3.
            int numReceivedGifts = GolfFacebook.Instance.IsLoggedIn ?
                GolfGifts.Instance.GetAllReceivedGifts().Count +
                GolfGifts.Instance.GetAllFullfillableGiftRequests().Count +
                GolfGifts.Instance.GetAllFullfillableGiftSuggestedRequests().Count
                : 0;

            // Both counter badges show only for a positive count; at 0 they are hidden and their
            // texts are left unchanged.
            GiftCounterGo.SetActive(numReceivedGifts > 0);
            if (numReceivedGifts > 0)
            {
                TfGiftCounter.text = numReceivedGifts.ToString();
            }

            GiftSmallButtonCounterGo.SetActive(numReceivedGifts > 0);
            if (numReceivedGifts > 0)
            {
                TfGiftSmallButtonCounter.text = numReceivedGifts.ToString();
            }
        }

        /// <summary>
        /// Re-runs the lucky shot button's OnShow, the same step taken when the page is shown.
        /// </summary>
        public void UpdatePageAfterPromoPurchase()
        {
            LuckyShotButton.OnShow();
        }
    }
}
